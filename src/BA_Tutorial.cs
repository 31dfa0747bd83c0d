/*
 * Runs a linear tutorial with a static Instance, showing one panel per stage. StartTutorial resets
 * to Start and advances at once. Each NextTutorial call moves one enum step, hides every panel and
 * shows the one for the new stage. Reaching Finish stores Tutorial = 1 in PlayerPrefs and clears
 * TutorialActive.
 */
using UnityEngine;

public class BA_Tutorial : MonoBehaviour {

	public static BA_Tutorial Instance;

	public GameObject Tut_BuildMode;
	public GameObject Tut_StartBuilding;
	public GameObject Tut_BuildHouse;
	public GameObject Tut_UpgradeMenu;
	public GameObject Tut_TapToUpgrade;
	public GameObject Tut_CollectMode;
	public GameObject Tut_SwipeToCollect;
	public GameObject Tut_CameraControls;

	/// <summary>
	/// Stages advance by += 1, so their declared order is the order the panels appear in.
	/// </summary>
	public enum TutorialStages {Start, 
		Tut_BuildMode, 
		Tut_StartBuilding, 
		Tut_BuildHouse, 
		Tut_UpgradeMenu, 
		Tut_TapToUpgrade, 
		Tut_CollectMode, 
		Tut_SwipeToCollect, 
		Tut_CameraControls, 
		Finish};

	public bool TutorialActive;
	public TutorialStages TutorialStage;

	void Awake () {

		// CloseAll runs here, so all eight panel fields must be assigned before the scene starts.
		Instance = this;
		CloseAll ();
	}

	private void CloseAll () {

		Tut_BuildMode.SetActive (false);
		Tut_StartBuilding.SetActive (false);
		Tut_BuildHouse.SetActive (false);
		Tut_UpgradeMenu.SetActive (false);
		Tut_TapToUpgrade.SetActive (false);
		Tut_CollectMode.SetActive (false);
		Tut_SwipeToCollect.SetActive (false);
		Tut_CameraControls.SetActive (false);
	}

	public void StartTutorial () {

		TutorialStage = TutorialStages.Start;
		TutorialActive = true;
		NextTutorial ();
	}

	public void NextTutorial () {

		// Calls made once Finish is reached do nothing, so extra calls can't move past the end of
		// the enum.
		if (TutorialStage == TutorialStages.Finish) {
			return;
		}

		TutorialStage +=1;

		CloseAll ();

		if (TutorialStage == TutorialStages.Tut_BuildMode) {
			Tut_BuildMode.SetActive(true);
		}

		if (TutorialStage == TutorialStages.Tut_StartBuilding) {
			Tut_StartBuilding.SetActive(true);
		}

		if (TutorialStage == TutorialStages.Tut_BuildHouse) {
			Tut_BuildHouse.SetActive(true);
		}

		if (TutorialStage == TutorialStages.Tut_UpgradeMenu) {
			Tut_UpgradeMenu.SetActive(true);
		}

		if (TutorialStage == TutorialStages.Tut_TapToUpgrade) {
			Tut_TapToUpgrade.SetActive(true);
		}

		if (TutorialStage == TutorialStages.Tut_CollectMode) {
			Tut_CollectMode.SetActive(true);
		}

		if (TutorialStage == TutorialStages.Tut_SwipeToCollect) {
			Tut_SwipeToCollect.SetActive(true);
		}

		if (TutorialStage == TutorialStages.Tut_CameraControls) {
			Tut_CameraControls.SetActive(true);
		}

		// All panels are already hidden by CloseAll, so the tutorial ends with nothing on screen.
		if (TutorialStage == TutorialStages.Finish) {

			PlayerPrefs.SetInt("Tutorial", 1);

			TutorialActive = false;
		}
	}

}
