/*
 * Shows the buildings that can be built on a lot and keeps the rest of the game in step with that
 * panel. OpenMenu fills the child BA_ConstructButton slots with the lot type's buildings, taken
 * from BuildingAreaReference. CloseMenu hides the panel and returns the game to collect mode. Both
 * also move the tutorial and the ad banner along.
 */
using UnityEngine;

public class BA_BuildingMenu : MonoBehaviour
{
    public BA_ConstructButton[] SliderButtons;
    public BA_BuildingArea BuildingAreaReference;
    public Transform Slider;
    public BA_Building[] TempArray;

    void Awake ()
    {
        // Gathered once, inactive buttons included, because OpenMenu hides and shows them.
        SliderButtons = GetComponentsInChildren<BA_ConstructButton>(true);
    }

    public void CloseMenu()
    {
        // The menu cannot be closed during the build-house tutorial step. BuyBuilding advances
        // that step before it calls CloseMenu.
        if (BA_Tutorial.Instance.TutorialActive)
        {
            if (BA_Tutorial.Instance.TutorialStage == BA_Tutorial.TutorialStages.Tut_BuildHouse)
            {
                return;
            }
        }

        if (AdsHandler.Instance != null)
        {
            AdsHandler.Instance.ShowBanner();
        }

        BA_Manager.Instance.SwitchToCollect();
        gameObject.SetActive(false);
    }

    public void OpenMenu(BA_BuildingArea.BuildingTypes Type)
    {
        if (BA_Tutorial.Instance.TutorialActive)
        {
            if (BA_Tutorial.Instance.TutorialStage == BA_Tutorial.TutorialStages.Tut_StartBuilding)
            {
                BA_Tutorial.Instance.NextTutorial();
            }
        }

        if (AdsHandler.Instance != null)
        {
            AdsHandler.Instance.HideBanner();
        }

        gameObject.SetActive(true);
        // The slider goes back to x = 1500 each time the menu opens.
        Slider.localPosition = new Vector3(1500, Slider.localPosition.y, Slider.localPosition.z);

        // A type that matches no branch leaves TempArray as it was.
        if (Type == BA_BuildingArea.BuildingTypes.Urban)
        {
            TempArray = BuildingAreaReference.BuildingList_Urban.ToArray();
        }

        if (Type == BA_BuildingArea.BuildingTypes.Industrial)
        {
            TempArray = BuildingAreaReference.BuildingList_Industrial.ToArray();
        }

        if (Type == BA_BuildingArea.BuildingTypes.Factory)
        {
            TempArray = BuildingAreaReference.BuildingList_Factory.ToArray();
        }

        if (Type == BA_BuildingArea.BuildingTypes.Stadium)
        {
            TempArray = BuildingAreaReference.BuildingList_Stadium.ToArray();
        }

        // Slots beyond the list stay hidden, and buildings beyond the number of slots are not
        // shown.
        for (int i = 0; i < SliderButtons.Length; i++)
        {
            SliderButtons[i].gameObject.SetActive(false);

            if (i < TempArray.Length)
            {
                SliderButtons[i].gameObject.SetActive(true);
                SliderButtons[i].Building = TempArray[i];
                SliderButtons[i].BuildingSetup();
            }
        }
    }
}
