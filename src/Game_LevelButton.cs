using UnityEngine;

public class Game_LevelButton : MonoBehaviour {

	private int Num;

	private GameManager GM;

	void Awake () {
		GM = FindObjectOfType<GameManager> ();

		// A stored value of 0 means nothing saved yet, so level 1 is unlocked by default.
		if (PlayerPrefs.GetInt ("Game_LevelsUnlocked") == 0) {
			PlayerPrefs.SetInt ("Game_LevelsUnlocked", 1);
		}
	}

	void OnEnable () {

		// Splits the object name on non-digits and keeps the last number that parses, e.g. "Level
		// (12)" gives 12; empty pieces are skipped.
		string[] stringNumbers = System.Text.RegularExpressions.Regex.Split (transform.name, @"\D+");
		
		foreach(string numString in stringNumbers) {
			int Parsed;
			if (int.TryParse(numString, out Parsed)) {
				Num = Parsed;
			}
		}

		if (Num <= PlayerPrefs.GetInt ("Game_LevelsUnlocked")) {
			transform.Find ("LevelLock").gameObject.SetActive (false);
		}
	}

	public void LevelButtonPressed () {

		if (Num <= PlayerPrefs.GetInt ("Game_LevelsUnlocked")) {
			// Button numbers start at 1 while CurrentLevel starts at 0.
			GM.CurrentLevel = Num - 1;
			GM.StartGame ();

			GM.SM.ClickSound ();
		}
	}
}
