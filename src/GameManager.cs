/*
 * Drives the game's flow through UI panels, a pause flag, screen fades and stored progress. Menu
 * changes call CloseAllMenus_UI and then turn on one panel. The start, replay, game-over and
 * finish coroutines first fade the screen in through ScreenFader and wait until it is dark. Only
 * then do they swap panels, show or hide the ad banner and fade back out. PlayerPrefs holds the
 * chosen skin and inventory, the unlocked level count and a rate-prompt counter. PauseGame gates
 * everything in Update except Escape.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class VendingRow {
}

public class GameManager : MonoBehaviour {

	public bool EndlessMode;

	public Socials S;

	public GameObject UI_LevelFinished;
	public GameObject UI_LevelFailed;
	public GameObject UI_PauseMenu;
	public GameObject UI_MainMenu;
	public GameObject UI_InGame;
	public GameObject UI_Tutorial;
	public GameObject UI_RotatingBG;
	public GameObject UI_LevelSelection;
	public GameObject UI_SkinsMenu;
	public GameObject UI_InventoryMenu;

	public GameObject UI_Tut_1;
	public GameObject UI_Tut_2;
	public GameObject UI_Tut_3;

	public GameObject NewSkinsTextObject;

	/// <summary>
	/// While true, Update handles only Escape, and both timers stop.
	/// </summary>
	public bool PauseGame;
	
	/// <summary>
	/// NextTutorial moves past panel 1, 2 or 3 only while this equals 0, 1 or 2 respectively.
	/// </summary>
	public int tutorialint;

	/// <summary>
	/// Zero-based index into Levels; a level button for level n sets it to n - 1.
	/// </summary>
	public int CurrentLevel;

	public int SelectedMaterial;

	public int InventoryID = 1;

	public int[] Levels;

	public MeshRenderer VendingMachineRenderer;

	public Text NextContinueLevelButton;

	public Material[] VendingMachineMaterials;

	public LayerMask RowMask;
	public LayerMask ItemMask;
	
	public SoundManager SM;
	
	private float GameTimer;
	private float TutorialTimer;
	
	private int TutorialObjectprice;

	/// <summary>
	/// Skin 0 and inventory 0 are marked unlocked before the saved choices are read. GetInt returns
	/// 0 for a missing key, so a new install selects these items rather than starting a reward
	/// video. Saved choices are written only for unlocked items, so the two select calls take their
	/// unlocked branch.
	/// </summary>
	void Start () {

		CloseAllMenus_UI ();
		UI_MainMenu.SetActive (true);

		PauseGame = true;

		PlayerPrefs.SetInt ("VendingMachineSkin_0_Unlocked", 1);

		SelectedMaterial = PlayerPrefs.GetInt ("SelectedMaterial");

		PlayerPrefs.SetInt ("Inventory_0_Unlocked", 1);
		InventoryID = PlayerPrefs.GetInt ("InventoryID");

		Debug.Log ("SelectedMaterial: " + SelectedMaterial);

		SelectOrUnlockVendingMachineSkin (SelectedMaterial);

		Debug.Log ("Selected Inventory: " + InventoryID);

		SelectOrUnlockInventory (InventoryID);
	}
	
	void Update () {

		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape toggles pause only when none of these screens is up, that is, during play or
			// from the pause menu itself.
			if (!UI_LevelFinished.activeSelf && !UI_LevelFailed.activeSelf && !UI_LevelSelection.activeSelf && !UI_MainMenu.active && !UI_SkinsMenu.activeSelf && !UI_InventoryMenu.activeSelf) {
				SM.ClickSound();
				PauseTheGame();
			}
		}
		
		if (PauseGame) {
			return;
		}
		
		if (Input.GetKeyDown (KeyCode.Keypad1)) {
		}
		
		if (Input.GetMouseButtonDown (0)) {
			
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, 500, ItemMask)) {
				}
			}
		
		
		GameTimer += Time.deltaTime;
		
		
		
		// The timer runs from the 1 it is set to at game start; the tutorial overlay is closed once
		// it passes 12.
		if (TutorialTimer >= 1) {
			TutorialTimer += Time.deltaTime;
			if (TutorialTimer > 12) {
				TutorialTimer = 0;
				UI_Tutorial.SetActive(false);
			}
		}
		
	}

	/// <summary>
	/// Steps from tutorial panel 1 to 2 to 3 and then closes the whole overlay. Each step requires
	/// that panel to be active and tutorialint to match; otherwise the call does nothing.
	/// </summary>
	public void NextTutorial () {
		if (UI_Tut_1.activeSelf && tutorialint == 0) {

			UI_Tut_1.SetActive(false);

			UI_Tut_2.SetActive(true);
		} else if (UI_Tut_2.activeSelf && tutorialint == 1) {
			UI_Tut_2.SetActive(false);

			UI_Tut_3.SetActive(true);
		} else if (UI_Tut_3.activeSelf && tutorialint == 2) {
		
			UI_Tut_3.SetActive(false);
			UI_Tutorial.SetActive(false);
		}
	}

	/// <summary>
	/// UI_Tutorial and UI_RotatingBG are not touched, so the tutorial overlay survives panel
	/// switches.
	/// </summary>
	private void CloseAllMenus_UI () {

		UI_LevelFinished.SetActive (false);
		UI_LevelFailed.SetActive (false);
		UI_PauseMenu.SetActive (false);
		UI_MainMenu.SetActive (false);
		UI_InGame.SetActive (false);
		UI_LevelSelection.SetActive (false);
		UI_SkinsMenu.SetActive (false);
		UI_InventoryMenu.SetActive (false);

	}

	private void ResetGameObjects () {

	}

	/// <summary>
	/// Outside endless mode, CurrentLevel must be a valid index into Levels.
	/// </summary>
	public void ShowLevel () {

		ResetGameObjects ();
		if (EndlessMode) {
			return;
		}

		int ChosenLevel = Levels [CurrentLevel];

	}

	public void NextLevel () {

		PauseGame = false;
		ResetGameObjects ();

		CloseAllMenus_UI ();
		UI_InGame.SetActive (true);
		if (!EndlessMode) {
			CurrentLevel += 1;
			// Clamps at the last level, so finishing it replays it. For example, with 5 levels an
			// index of 4 becomes 5 and is set back to 4, before ShowLevel reads it.
			if (CurrentLevel >= Levels.Length) {
				CurrentLevel = Levels.Length - 1;
			}
		}

		ShowLevel ();

		if (AdsHandler.Instance != null) {
			AdsHandler.Instance.ShowBanner ();
		}
	}

	
	public void BackToMainMenu () {

		PauseGame = true;

		CloseAllMenus_UI ();
		UI_MainMenu.SetActive (true);
		ResetGameObjects ();

		if (AdsHandler.Instance != null) {
			AdsHandler.Instance.HideBanner ();
		}
	}
	
	/// <summary>
	/// Ignored while the finished or failed screen is up. Otherwise it flips the flag and shows
	/// either the pause menu with the banner hidden, or the in-game panel with the banner shown.
	/// </summary>
	public void PauseTheGame () {

		if (UI_LevelFailed.activeSelf ||
			UI_LevelFinished.activeSelf) {
			return;
		}

		PauseGame = !PauseGame;

		CloseAllMenus_UI ();

		if (PauseGame) {
			UI_PauseMenu.SetActive (true);
			if (AdsHandler.Instance != null) {
				AdsHandler.Instance.HideBanner ();
			}
		}

		if (!PauseGame) {
			UI_InGame.SetActive (true);
			if (AdsHandler.Instance != null) {
				AdsHandler.Instance.ShowBanner ();
			}
		}
	}

	public void ShowLevelSelection () {
		CloseAllMenus_UI ();
		UI_LevelSelection.SetActive (true);
	}

	public void ShowSkinsMenu () {
		if (AdsHandler.Instance != null) {
			AdsHandler.Instance.HideBanner ();
		}
		PauseGame = true;
		CloseAllMenus_UI ();
		UI_SkinsMenu.SetActive (true);
	}

	public void ShowInventoryMenu () {
		if (AdsHandler.Instance != null) {
			AdsHandler.Instance.HideBanner ();
		}
		PauseGame = true;
		CloseAllMenus_UI ();
		UI_InventoryMenu.SetActive (true);
	}

	/// <summary>
	/// Unpauses and returns to the in-game panel whatever screen the skins menu was opened from.
	/// </summary>
	public void CloseSkinsMenu () {
		
		PauseGame = false;
		CloseAllMenus_UI ();
		UI_InGame.SetActive (true);

		if (AdsHandler.Instance != null) {
			AdsHandler.Instance.ShowBanner ();
		}
	}
	
	public 	void StartGame (bool EndlessModeSelected = false) {

		StartCoroutine (StartgameIE (EndlessModeSelected));
	}

	/// <summary>
	/// A ScreenFader must exist in the scene. The level and panels change only after the fade-in is
	/// done, while the screen is covered. Endless mode resets CurrentLevel to 0. The tutorial is
	/// shown for levels at indices 0 to 2 and in endless mode.
	/// </summary>
	public IEnumerator StartgameIE (bool EndlessModeSelected = false) {
	
		EndlessMode = EndlessModeSelected;
		
		PauseGame = true;
		
		
		ScreenFader Sf = FindObjectOfType<ScreenFader>();
		Sf.StartFadeIn ();
		
		while (!Sf.FadingInDone) {
			yield return null;
		}

		if (AdsHandler.Instance != null) {
			AdsHandler.Instance.ShowBanner ();
		}

		if (EndlessMode) {
			CurrentLevel = 0;
		}

		if (CurrentLevel <= 2 || EndlessMode) {
		
			UI_Tutorial.SetActive (true);
			// Starts the overlay timer that Update runs from 1 to past 12, roughly 11 seconds of
			// unpaused play.
			TutorialTimer = 1; 
			tutorialint = 0;
			UI_Tut_1.SetActive(true);
			UI_Tut_2.SetActive (false);
			UI_Tut_3.SetActive (false);
		}
		
		ShowLevel ();
		CloseAllMenus_UI ();
		UI_InGame.SetActive (true);
		
		PauseGame = false;
		
		Sf.StartFadeOut ();
	}
	
	public void ReplayLevel () {
		StartCoroutine (ReplayIE ());
	}
	
	/// <summary>
	/// Replays without changing CurrentLevel; the game is unpaused 0.1 seconds after the
	/// advertisement call.
	/// </summary>
	public IEnumerator ReplayIE () {
		
		PauseGame = true;
		
		ScreenFader Sf = FindObjectOfType<ScreenFader>();
		Sf.StartFadeIn ();
		
		while (!Sf.FadingInDone) {
			yield return null;
		}

		if (AdsHandler.Instance != null) {
			AdsHandler.Instance.ShowBanner ();
		}
		
		Sf.ShowAdvertisement();
		
		yield return new WaitForSeconds (0.1f);
		
		PauseGame = false;

		ResetGameObjects ();
		
		CloseAllMenus_UI ();
		UI_InGame.SetActive (true);
		
		
		if ( GoogleAnalyticsV4.instance != null ) 
		{
			GoogleAnalyticsV4.instance.LogEvent ("Gameplay", "Level", "Replay game ", 1);
		}
		
		Sf.StartFadeOut ();
	}
	
	
	/// <summary>
	/// Public IEnumerator, so it only runs when the caller starts it with StartCoroutine.
	/// </summary>
	public IEnumerator GameOver () {
		
		SM.GameOverSound ();
		
		PauseGame = true;
		
		ScreenFader Sf = FindObjectOfType<ScreenFader>();
		Sf.StartFadeIn ();
		
		while (!Sf.FadingInDone) {
			yield return null;
		}

		if (AdsHandler.Instance != null) {
			AdsHandler.Instance.HideBanner ();
		}
		
		Sf.ShowAdvertisement();
		
		yield return new WaitForSeconds (0.1f);
		
		CloseAllMenus_UI ();
		UI_LevelFailed.SetActive (true);
		
		
		if ( GoogleAnalyticsV4.instance != null ) 
		{
			GoogleAnalyticsV4.instance.LogEvent ("Gameplay", "Level", "GameOver", 1);
		}
		
		Sf.StartFadeOut ();
	}
	
	public IEnumerator LevelFinished () {
		
		SM.FinishSound ();
		
		PauseGame = true;
		
		if (EndlessMode) {
			if ( GoogleAnalyticsV4.instance != null ) 
			{
				GoogleAnalyticsV4.instance.LogEvent ("Gameplay", "Level", "Finished_EndlessMode", 1);
			}
		} else {
			// Game_LevelsUnlocked is a one-based count that only grows. Finishing index 0 while
			// the count is 1 raises it to 2. Finishing index 0 while it is 4 leaves it at 4.
			if (CurrentLevel + 1 >= PlayerPrefs.GetInt ("Game_LevelsUnlocked")) {
				PlayerPrefs.SetInt ("Game_LevelsUnlocked", CurrentLevel + 2);
			}

			if ( GoogleAnalyticsV4.instance != null ) 
			{
				GoogleAnalyticsV4.instance.LogEvent ("Gameplay", "Level", "Finished: " + CurrentLevel, 1);
			}
		}
		
		ScreenFader Sf = FindObjectOfType<ScreenFader>();
		Sf.StartFadeIn ();
		
		while (!Sf.FadingInDone) {
			yield return null;
		}
		
		
		if (AdsHandler.Instance != null) {
			AdsHandler.Instance.HideBanner ();
		}
		
		// At index 3 the interstitial runs in place of ShowAdvertisement and the rate counter.
		// Otherwise every third finish resets the counter to 0 and calls S.RateGame.
		if (CurrentLevel == 3) {
			FindObjectOfType<vg_interstitial>().StartCoroutine(FindObjectOfType<vg_interstitial>().loadbanner(0));
		} else {
		Sf.ShowAdvertisement();
		
			PlayerPrefs.SetInt("ShowRateMe", PlayerPrefs.GetInt("ShowRateMe") + 1);
		
			if (PlayerPrefs.GetInt("ShowRateMe") >= 3) {
				PlayerPrefs.SetInt("ShowRateMe", 0);
				S.RateGame();
			}
		}
		
		yield return new WaitForSeconds (0.1f);
		
		CloseAllMenus_UI ();
		UI_LevelFinished.SetActive (true);
		
		if (EndlessMode) {
			NextContinueLevelButton.text = "Continue";
		} else {
			NextContinueLevelButton.text = "Next Level";
		}
		
		Sf.StartFadeOut ();
	}

	public void InstantCash () {
		
		// Stores reward code 2 before starting the reward video.
		PlayerPrefs.SetInt ("RewardVideoReward", 2);
		
		VideoAdHandler.instance.ShowAdvertisement ();
		
		if ( GoogleAnalyticsV4.instance != null ) 
		{
			GoogleAnalyticsV4.instance.LogEvent ("Ads", "Reward video", "Called: Instant cash", 1);
		}
	}

	/// <summary>
	/// SelectedMaterial takes ID even when the skin is locked, but the saved choice and the
	/// material change only when it is unlocked. Renderer.materials hands back an array, so the
	/// edited array is assigned back. A locked skin stores reward code 1 and starts the video.
	/// Afterwards, the new-skins label is hidden once no skin index has a key that reads 0 or is
	/// missing.
	/// </summary>
	public void SelectOrUnlockVendingMachineSkin (int ID) {
		SelectedMaterial = ID;

		if (PlayerPrefs.GetInt ("VendingMachineSkin_" + ID + "_Unlocked") == 1) {
		
			Debug.Log ("Selected skin: " + ID);

			PlayerPrefs.SetInt ("SelectedMaterial", SelectedMaterial);

			Material[] mats = VendingMachineRenderer.materials;
			mats[0] = VendingMachineMaterials[SelectedMaterial];

			VendingMachineRenderer.materials = mats;
		} else {
	
			PlayerPrefs.SetInt ("RewardVideoReward", 1);

			VideoAdHandler.instance.ShowAdvertisement ();

			if ( GoogleAnalyticsV4.instance != null ) {
				GoogleAnalyticsV4.instance.LogEvent ("Ads", "Reward video", "Called: Skin", 1);
			}
		}

		bool AllUnlocked = true;

		for (int i = 0; i < VendingMachineMaterials.Length; i+=1) {
			if (PlayerPrefs.GetInt("VendingMachineSkin_" + i + "_Unlocked") == 0) {
				AllUnlocked = false;
			}
		}

		if (AllUnlocked) {
			NewSkinsTextObject.SetActive (false);
		}
	}

	/// <summary>
	/// A locked inventory keeps the requested ID in TempInventoryID, stores reward code 3 and
	/// starts the video, leaving InventoryID unchanged.
	/// </summary>
	public void SelectOrUnlockInventory (int ID) {

		if (PlayerPrefs.GetInt ("Inventory_" + ID + "_Unlocked") == 1) {
		
			Debug.Log ("Selected Inventory: " + ID);
		
			PlayerPrefs.SetInt ("InventoryID", ID);
		
			InventoryID = ID;

		} else {
	
			PlayerPrefs.SetInt ("TempInventoryID", ID);

			PlayerPrefs.SetInt ("RewardVideoReward", 3);

			VideoAdHandler.instance.ShowAdvertisement ();

			if ( GoogleAnalyticsV4.instance != null ) {
				GoogleAnalyticsV4.instance.LogEvent ("Ads", "Reward video", "Called: Inventory", 1);
			}
		}
	}
	/// <summary>
	/// Formats cents as dollars and cents with two digits each. For example, 1234 gives 12 and 34,
	/// so "$:12,34", and 5 gives "$:00,05". Zero or negative cents show as "00".
	/// </summary>
	public string CentsToString (int cents) {

		int dollars = 0;
		
		while (cents >= 100) {
			
			cents -= 100;
			dollars +=1;
			
		}
		
		
		string dollars_str = dollars.ToString ();
		string cents_str = cents.ToString ();
		if (dollars < 10) {
			dollars_str = "0" + dollars.ToString();
		}
		if (dollars <= 0) {
			dollars_str = "00";
		}
		
		if (cents < 10) {
			cents_str = "0" + cents.ToString();
		}
		if (cents <= 0) {
			cents_str = "00";
			
		}
		
		return "$:" + dollars_str + "," + cents_str;
		
	}
	
}
