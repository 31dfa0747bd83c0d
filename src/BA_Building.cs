using UnityEngine;

/// <summary>
/// One building a lot can hold. Every lot keeps each building as a hidden child and shows the one
/// it owns; ID 0 is the empty lot.
/// </summary>
public class BA_Building : MonoBehaviour
{
    public int BuildingID;
    public string BuildingName;

    public BA_BuildingArea.BuildingTypes BuildingType;
    public BA_BuildingArea.GroundTypes RequiredGroundType;

    public long MoneyPerTick;
    public float TicksPerSecond;

    // The base price and price increment of this building's type, taken from BA_Manager when
    // loading.
    public long BuildingPrice;
    int PriceIncrement;

    public RenderTexture Render_Texture;

    public BA_BuildingArea BA;

    public void LoadBuilding()
    {
        BA = GetComponentInParent<BA_BuildingArea>();

        BuildingPrice = BA_Manager.Instance.BasePrice_Urban;
        PriceIncrement = BA_Manager.Instance.BasePrice_Urban_Increment;

        if (BuildingType == BA_BuildingArea.BuildingTypes.Industrial)
        {
            BuildingPrice = BA_Manager.Instance.BasePrice_Industrial;
            PriceIncrement = BA_Manager.Instance.BasePrice_Industrial_Increment;
        }

        if (BuildingType == BA_BuildingArea.BuildingTypes.Factory)
        {
            BuildingPrice = BA_Manager.Instance.BasePrice_Factory;
            PriceIncrement = BA_Manager.Instance.BasePrice_Factory_Increment;
        }

        if (BuildingType == BA_BuildingArea.BuildingTypes.Stadium)
        {
            BuildingPrice = BA_Manager.Instance.BasePrice_Stadium;
            PriceIncrement = BA_Manager.Instance.BasePrice_Stadium_Increment;
        }
    }

    /// <summary>
    /// Price = base price * increment^(ID - 1). For example, Urban ID 1 costs 500 and ID 2 costs
    /// 500 * 11 = 5500.
    /// </summary>
    public long GetBuildingPrice()
    {
        return BuildingPrice * (long)Mathf.Pow(PriceIncrement, BuildingID - 1);
    }
}
