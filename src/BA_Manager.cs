/*
 * Central singleton for the game: it holds the player's money, the current touch mode and every
 * building lot, and it turns taps into actions on the lot a raycast hits. Awake loads the saved
 * money and every lot, then starts in collect mode with the main menu shown; StartGame fades into
 * play. Build and upgrade taps act once per press, while collecting repeats every frame the button
 * is held. Every 300 seconds a fade plays an advertisement. Money changes go through AddMoney and
 * are written by SaveGame, which also asks each lot to save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ZenmerexGames.Rateme;

public class BA_Manager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Other scripts reach the manager through it, so it is valid only after this
    /// object's Awake has run.
    /// </summary>
    public static BA_Manager Instance;

    public ParticleSystem CoinParticles;
    public ParticleSystem UpgradeParticles;
    public ParticleSystem BuildParticles;

    public Text Text_Money;

    public GameObject UI_MainMenu;
    public GameObject UI_InGame;

    public Image Button_Collect;
    public Image Button_Build;
    public Image Button_Revenue;
    public Image Button_Speed;

    public Sprite ButtonEnabled;
    public Sprite ButtonDisabled;

    public BA_BuildingMenu BuildingMenu;

    public BA_BuildingArea CurrentBuildingArea;
    public BA_BuildingArea[] BuildingAreas;

    public bool GamePaused = false;

    public long BasePrice_Urban = 500;
    public long BasePrice_Industrial = 3500;
    public long BasePrice_Factory = 12000;
    public long BasePrice_Stadium = 20000;

    public int BasePrice_Urban_Increment = 11;
    public int BasePrice_Industrial_Increment = 15;
    public int BasePrice_Factory_Increment = 20;
    public int BasePrice_Stadium_Increment = 25;

    public enum TouchModes
    {
        Collect,
        Build,
        UpgradeSpeed,
        UpgradeRevenue
    }

    /// <summary>
    /// SwitchTouchMode sets this and every lot's overlays together.
    /// </summary>
    public TouchModes TouchMode;
    /// <summary>
    /// The player's money, capped at 10^18 by AddMoney and saved as a string under BA_Money.
    /// </summary>
    public long Money;

    float AdTimer = 0;

    private void Awake()
    {
        Instance = this;
        // Every lot in the scene, found once. BuildingAreas[0] also supplies FormatNumber, so the
        // scene needs at least one lot.
        BuildingAreas = FindObjectsOfType<BA_BuildingArea>();

        // LoadGame runs before SwitchToCollect, which reads each lot's CurrentBuilding to choose
        // its overlay.
        LoadGame();
        SwitchToCollect();

        UI_MainMenu.SetActive(true);
        UI_InGame.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SwitchToCollect();
        }

        // Build and upgrade taps are ignored while the building menu is open, so taps on the menu
        // do not reach the lots behind it.
        if (!BuildingMenu.gameObject.activeSelf)
        {
            if (TouchMode == TouchModes.Build || TouchMode == TouchModes.UpgradeRevenue || TouchMode == TouchModes.UpgradeSpeed)
            {
                // GetMouseButtonDown fires once per press, so each tap buys or upgrades at most
                // once.
                if (Input.GetMouseButtonDown(0))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;

                    // Only hits within 500 units on objects tagged BuildingArea count. The lot
                    // that is hit becomes CurrentBuildingArea, which later purchases go to.
                    if (Physics.Raycast(ray, out hit, 500))
                    {
                        if (hit.transform.CompareTag("BuildingArea"))
                        {
                            CurrentBuildingArea = hit.transform.GetComponent<BA_BuildingArea>();

                            if (TouchMode == TouchModes.Build)
                            {
                                BuildingMenu.OpenMenu(CurrentBuildingArea.BuildingType);
                            }

                            if (TouchMode == TouchModes.UpgradeRevenue)
                            {
                                CurrentBuildingArea.UpgradeRevenue();
                            }

                            if (TouchMode == TouchModes.UpgradeSpeed)
                            {
                                CurrentBuildingArea.UpgradeSpeed();
                            }
                        }
                    } 
                }
            }
        }

        if (TouchMode == TouchModes.Collect)
        {
            // GetMouseButton is true every frame while the button is held, so dragging across lots
            // collects from each lot passed over.
            if (Input.GetMouseButton(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, 500))
                {
                    if (hit.transform.CompareTag("BuildingArea"))
                    {
                        CurrentBuildingArea = hit.transform.GetComponent<BA_BuildingArea>();

                        CurrentBuildingArea.ClaimMoney();
                    }
                }
            }
        }

        AdTimer += Time.deltaTime;

        // After 300 seconds the timer resets and a fade plays an advertisement.
        if (AdTimer > 300)
        {
            AdTimer = 0;

            StartCoroutine (FakeFader());
        }
    }

    /// <summary>
    /// Fades in, waits for the fade to finish, shows an ad after half a second, then starts the
    /// fade out without waiting for it to end.
    /// </summary>
    public IEnumerator FakeFader ()
    {
        ScreenFader Sf = FindObjectOfType<ScreenFader>();

        Sf.StartFadeIn();

        while (!Sf.FadingInDone)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        Sf.ShowAdvertisement();

        yield return new WaitForSeconds(0.1f);

        // Show Rateme after an ad
        RatemeHandler.Instance.SecureShowNow();

        Sf.StartFadeOut();
    }

    public void StartGame()
    {
        StartCoroutine(StartGame_IE());
    }

    public IEnumerator StartGame_IE()
    {
        ScreenFader Sf = FindObjectOfType<ScreenFader>();

        Sf.StartFadeIn();

        while (!Sf.FadingInDone)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        Sf.ShowAdvertisement();

        UI_MainMenu.SetActive(false);
        UI_InGame.SetActive(true);

        // With no Tutorial flag stored, the money is set to 5600 and saved before the tutorial
        // starts.
        if (PlayerPrefs.GetInt("Tutorial", 0) == 0)
        {
            PlayerPrefs.SetString("BA_Money", "" + 5600);
            Money = long.Parse(PlayerPrefs.GetString("BA_Money", "5600"));

            Text_Money.text = BuildingAreas[0].FormatNumber(Money);
            BA_Tutorial.Instance.StartTutorial();
        }

        Sf.StartFadeOut();

        while (!Sf.FadingOutDone)
        {
            yield return null;
        }

        // The banner returns only after the fade out has finished.
        AdsHandler.Instance.ShowBanner();
    }

    public void AddMoney(long Amount)
    {
        // Same cap as a lot's stash: any sum at or above 10^18 becomes 10^18.
        if (Money + Amount < 1000000000000000000)
        {
            Money += Amount;
        } else
        {
            Money = 1000000000000000000;
        }

        if (Money >= 1000000000000000000)
        {
            Money = 1000000000000000000;
        }

        Text_Money.text = BuildingAreas[0].FormatNumber(Money);
    }

    public void SaveGame()
    {
        // Money is written directly, while each lot saves through its own coroutine over the next
        // few frames.
        PlayerPrefs.SetString("BA_Money", "" + Money);

        for (int i = 0; i < BuildingAreas.Length; i++)
        {
            BuildingAreas[i].SaveBuildingArea();
        }
    }

    public void LoadGame()
    {
        Debug.Log("Load game");

        // If no money has been saved, it falls back to 5600.
        Money = long.Parse(PlayerPrefs.GetString("BA_Money", "5600"));
        Text_Money.text = BuildingAreas[0].FormatNumber(Money);

        for (int i = 0; i < BuildingAreas.Length; i++)
        {
            BuildingAreas[i].LoadCurrentBuilding();
        }
    }

    public void SwitchToCollect()
    {
        // SwitchTouchMode greys all four mode buttons first, so the sprite set after it is the
        // only one enabled.
        SwitchTouchMode(TouchModes.Collect);

        Button_Collect.sprite = ButtonEnabled;

        if (BA_Tutorial.Instance.TutorialActive)
        {
            if (BA_Tutorial.Instance.TutorialStage == BA_Tutorial.TutorialStages.Tut_CollectMode)
            {
                BA_Tutorial.Instance.NextTutorial();
            }
        }
    }

    public void SwitchToBuild()
    {
        SwitchTouchMode(TouchModes.Build);

        Button_Build.sprite = ButtonEnabled;

        if (BA_Tutorial.Instance.TutorialActive)
        {
            if (BA_Tutorial.Instance.TutorialStage == BA_Tutorial.TutorialStages.Tut_BuildMode)
            {
                BA_Tutorial.Instance.NextTutorial();
            }
        }
    }

    public void SwitchToUpgradeSpeed()
    {
        SwitchTouchMode(TouchModes.UpgradeSpeed);

        Button_Speed.sprite = ButtonEnabled;

        if (BA_Tutorial.Instance.TutorialActive)
        {
            if (BA_Tutorial.Instance.TutorialStage == BA_Tutorial.TutorialStages.Tut_UpgradeMenu)
            {
                BA_Tutorial.Instance.NextTutorial();
            }
        }
    }

    public void SwitchToUpgradeRevenue()
    {
        SwitchTouchMode(TouchModes.UpgradeRevenue);

        Button_Revenue.sprite = ButtonEnabled;

        if (BA_Tutorial.Instance.TutorialActive)
        {
            // Both upgrade modes complete the same tutorial step.
            if (BA_Tutorial.Instance.TutorialStage == BA_Tutorial.TutorialStages.Tut_UpgradeMenu)
            {
                BA_Tutorial.Instance.NextTutorial();
            }
        }
    }

    public void SwitchTouchMode(TouchModes TM)
    {
        TouchMode = TM;

        for (int i = 0; i < BuildingAreas.Length; i++)
        {
            // Each lot switches its overlays to match the new mode.
            BuildingAreas[i].SwitchTouchMode(TM);
        }

        Button_Collect.sprite = ButtonDisabled;
        Button_Build.sprite = ButtonDisabled;
        Button_Revenue.sprite = ButtonDisabled;
        Button_Speed.sprite = ButtonDisabled;
    }

    public void OpenMenu(GameObject Target)
    {
        Target.SetActive(true);
    }

    public void CloseMenu(GameObject Target)
    {
        Target.SetActive(false);
    }
}
