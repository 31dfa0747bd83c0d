/*
 * Passes a click on to the manager's current lot as a purchase of BuildingToBuy.
 */
using UnityEngine;

public class BA_BuyBuildingButton : MonoBehaviour
{
    public BA_Building BuildingToBuy;

    public void OnClick()
    {
        BA_Manager.Instance.CurrentBuildingArea.BuyBuilding(BuildingToBuy);
    }
}
