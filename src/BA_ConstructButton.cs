/*
 * Fills one building-menu slot with a building's name, picture, hourly revenue and price, and buys
 * that building when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BA_ConstructButton : MonoBehaviour
{
    public BA_Building Building;

    public RawImage Rendertexture;
    public Text Revenue;
    public Text Price;
    public Text Title;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void BuildingSetup()
    {
        if(Building == null)
        {
            Debug.LogError("No building asssigned!");
        }

        Title.text = Building.BuildingName;

        Rendertexture.texture = Building.Render_Texture;
        // Hourly revenue is the payout per tick times the ticks in an hour, with SpeedLevel left
        // out: MoneyPerTick 2, RevenueLevel 1 and 1 tick per second give 7,200, shown as 7.2K.
        Revenue.text = Building.BA.FormatNumber(Building.MoneyPerTick * (long)Mathf.Pow(Building.BA.RevenueLevel, 5) * (Building.TicksPerSecond * 3600));
        Price.text = Building.BA.FormatNumber(Building.GetBuildingPrice());
    }

    public void OnClick()
    {
        BA_Manager.Instance.CurrentBuildingArea.BuyBuilding(Building);
    }
}
