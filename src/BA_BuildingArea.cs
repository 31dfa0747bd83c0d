/*
 * Runs one building lot: it earns money on a timer, holds it until collected, and sells buildings
 * and level upgrades for the player's money. Awake gathers every child BA_Building, including
 * inactive ones, and sorts those with a nonzero BuildingID into per-type lists that the building
 * menu reads. LoadCurrentBuilding then activates the child that matches the saved ID. Update pays
 * MoneyPerTick, scaled by RevenueLevel, into StackedMoney at a rate set by TicksPerSecond and
 * SpeedLevel, and ClaimMoney moves that stash to BA_Manager. Levels, stash and building ID are
 * stored in PlayerPrefs under keys prefixed with the GameObject name, so lots need distinct names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BA_BuildingArea : MonoBehaviour
{
    public enum GroundTypes
    {
        Small,
        Medium,
        Big
    }

    public enum BuildingTypes
    {
        Urban,
        Industrial,
        Factory,
        Stadium
    }

    /// <summary>
    /// Compared with each child's RequiredGroundType and BuildingType to decide which children can
    /// stand on this lot.
    /// </summary>
    public GroundTypes GroundType;
    public BuildingTypes BuildingType;

    public int LotPrice;

    public int CurrentBuildingID;
    /// <summary>
    /// Money earned but not yet collected. AddMoney keeps it at or below 1,000,000,000,000,000,000.
    /// It is saved as a string, since PlayerPrefs has no 64-bit integer setter.
    /// </summary>
    public long StackedMoney;

    public GameObject BuildingOverlay;

    public GameObject Overlay_Collect;
    public GameObject Overlay_Build;
    public GameObject Overlay_Speed;
    public GameObject Overlay_Revenue;
    public GameObject Overlay_EmptyLot;

    /// <summary>
    /// Every frame Update sets its material's _Fill float to the share of the current tick interval
    /// that has passed.
    /// </summary>
    public SpriteRenderer TickLoadingBar;

    public TMPro.TextMeshPro Text_StackedMoney;
    public TMPro.TextMeshPro Text_LotPrice;
    public TMPro.TextMeshPro Text_RevenueLevel;
    public TMPro.TextMeshPro Text_RevenueLevelPrice;
    public TMPro.TextMeshPro Text_SpeedLevel;
    public TMPro.TextMeshPro Text_SpeedLevelPrice;

    /// <summary>
    /// The building shown and earning on this lot. Update, the upgrades and SwitchTouchMode read it
    /// without a check, so LoadCurrentBuilding must set it before the first frame.
    /// </summary>
    public BA_Building CurrentBuilding;
    public BA_Building[] ChildBuildings;

    /// <summary>
    /// Both start at 1, and the upgrade methods raise them by one up to 20. SpeedLevel multiplies
    /// the tick rate, and RevenueLevel is raised to the fifth power for each payout.
    /// </summary>
    public int SpeedLevel = 1;
    public int RevenueLevel = 1;

    /// <summary>
    /// Seconds since the last payout. Update resets it to zero on each payout.
    /// </summary>
    float Timer = 0;

    [HideInInspector]
    public List<BA_Building> BuildingList_Urban = new List<BA_Building>();
    [HideInInspector]
    public List<BA_Building> BuildingList_Industrial = new List<BA_Building>();
    [HideInInspector]
    public List<BA_Building> BuildingList_Factory = new List<BA_Building>();
    [HideInInspector]
    public List<BA_Building> BuildingList_Stadium = new List<BA_Building>();


    BA_ScaleAnimation SA;

    void Awake()
    {
        // The true argument includes inactive children, which matters because LoadCurrentBuilding
        // deactivates all but the matching ones.
        ChildBuildings = GetComponentsInChildren<BA_Building>(true);

        for (int i = 0; i < ChildBuildings.Length; i++)
        {
            ChildBuildings[i].LoadBuilding();

            // Children with BuildingID 0 are the empty-lot building (SwitchTouchMode treats ID 0
            // as empty), so they go into no list and the menu never offers them.
            if (ChildBuildings[i].BuildingID > 0)
            {
                if (ChildBuildings[i].BuildingType == BuildingTypes.Urban)
                {
                    BuildingList_Urban.Add(ChildBuildings[i]);
                }

                if (ChildBuildings[i].BuildingType == BuildingTypes.Industrial)
                {
                    BuildingList_Industrial.Add(ChildBuildings[i]);
                }

                if (ChildBuildings[i].BuildingType == BuildingTypes.Factory)
                {
                    BuildingList_Factory.Add(ChildBuildings[i]);
                }

                if (ChildBuildings[i].BuildingType == BuildingTypes.Stadium)
                {
                    BuildingList_Stadium.Add(ChildBuildings[i]);
                }
            }
        }

        SA = Overlay_Collect.GetComponent<BA_ScaleAnimation>();
        Text_LotPrice.text = LotPrice.ToString();
    }

    private void Update()
    {
        Timer += Time.deltaTime;

        // The bar is driven only while the combined rate is at most four ticks per second; above
        // that it is held at 0. Example: 1 tick per second at SpeedLevel 2 gives a 0.5 s interval,
        // so after 0.2 s the fill is 0.4.
        if (CurrentBuilding.TicksPerSecond * SpeedLevel <= 4)
        {
            TickLoadingBar.material.SetFloat("_Fill", Timer / (1.0f / (CurrentBuilding.TicksPerSecond * SpeedLevel)));
        } else
        {
            TickLoadingBar.material.SetFloat("_Fill", 0);
        }

        // Timer goes back to 0 rather than having the interval subtracted, so any overshoot is
        // dropped and at most one payout happens per frame. A rate of zero makes the interval
        // infinite, so nothing is paid.
        if (Timer > 1.0f / (CurrentBuilding.TicksPerSecond * SpeedLevel))
        {
            Timer = 0;

            // The payout grows with the fifth power of RevenueLevel: level 2 pays 32 times
            // MoneyPerTick and level 3 pays 243 times. Mathf.Pow works in float and its result is
            // truncated to long.
            AddMoney(CurrentBuilding.MoneyPerTick * (long)Mathf.Pow(RevenueLevel, 5));
        }
    }

    public void LoadCurrentBuilding()
    {
        // Missing keys fall back to a stash of 0 and levels of 1, the state of a fresh lot.
        StackedMoney = long.Parse(PlayerPrefs.GetString(transform.name + "_StackedMoney", "0"));

        SpeedLevel = PlayerPrefs.GetInt(transform.name + "_SpeedLevel", 1);
        RevenueLevel = PlayerPrefs.GetInt(transform.name + "_RevenueLevel", 1);
        
        Text_StackedMoney.text = FormatNumber(StackedMoney);

        // With no saved ID the default is 0, which selects the empty-lot child.
        int WantedID = PlayerPrefs.GetInt(transform.name + "_BuildingID");

        for (int i = 0; i < ChildBuildings.Length; i++)
        {
            // Every child is hidden first, so only matching children end up active.
            ChildBuildings[i].gameObject.SetActive(false);
            ChildBuildings[i].LoadBuilding();

            // A child with ID 0 takes on this lot's own type and ground, so the empty-lot building
            // always passes the match below.
            if (ChildBuildings[i].BuildingID == 0)
            {
                ChildBuildings[i].BuildingType = BuildingType;
                ChildBuildings[i].RequiredGroundType = GroundType;
            }

            // If several children match, each is activated and the last one becomes
            // CurrentBuilding. If none matches, CurrentBuilding keeps its previous value.
            if (ChildBuildings[i].RequiredGroundType == GroundType && ChildBuildings[i].BuildingType == BuildingType && ChildBuildings[i].BuildingID == WantedID)
            {
                ChildBuildings[i].LoadBuilding();
                ChildBuildings[i].gameObject.SetActive(true);
                CurrentBuilding = ChildBuildings[i];
            }
        }
    }

    public void SaveBuildingArea()
    {
        // While a save is still stepping through its frames, further calls are ignored. Values
        // that change during those frames are written only by a later save.
        if (!CoroutineRunning)
        {
            StartCoroutine(SaveBuildingArea_IE());
        }
    }

    bool CoroutineRunning;
    /// <summary>
    /// Writes one key per frame over four frames. StackedMoney is read on the last of them, so it
    /// saves the stash as it stands at that point.
    /// </summary>
    IEnumerator SaveBuildingArea_IE()
    {
        CoroutineRunning = true;

        PlayerPrefs.SetInt(transform.name + "_SpeedLevel", SpeedLevel);
        yield return null;

        PlayerPrefs.SetInt(transform.name + "_RevenueLevel", RevenueLevel);
        yield return null;

        PlayerPrefs.SetInt(transform.name + "_BuildingID", CurrentBuilding.BuildingID);
        yield return null;

        PlayerPrefs.SetString(transform.name + "_StackedMoney", "" + StackedMoney);

        CoroutineRunning = false;
    }

    /// <summary>
    /// Clears the levels and the stash but not the saved building ID, so the reload that follows
    /// brings back the building saved last.
    /// </summary>
    public void ResetBuildingArea()
    {
        PlayerPrefs.SetInt(transform.name + "_SpeedLevel", 1);
        PlayerPrefs.SetInt(transform.name + "_RevenueLevel", 1);
        PlayerPrefs.SetString(transform.name + "_StackedMoney", "" + 0);

        LoadCurrentBuilding();
    }

    public void BuyBuilding(BA_Building WantedBuilding)
    {
        Debug.Log(WantedBuilding.BuildingID);

        BA_Building WantedBuildingPrefab = null;

        // Finds the child whose ground type matches this lot and whose type and ID match the
        // chosen building. The last match wins. If there is no match, the purchase does nothing.
        for (int i = 0; i < ChildBuildings.Length; i++)
        {

            if (ChildBuildings[i].RequiredGroundType == GroundType && ChildBuildings[i].BuildingType == WantedBuilding.BuildingType && ChildBuildings[i].BuildingID == WantedBuilding.BuildingID)
            {
                WantedBuildingPrefab = ChildBuildings[i];
            }
        }

        if (WantedBuildingPrefab != null)
        {
            // The price comes from this lot's own matching child, not from the building passed in.
            if (BA_Manager.Instance.Money >= WantedBuildingPrefab.GetBuildingPrice())
            {
                if (BA_Tutorial.Instance.TutorialActive)
                {
                    if (BA_Tutorial.Instance.TutorialStage == BA_Tutorial.TutorialStages.Tut_BuildHouse)
                    {
                        BA_Tutorial.Instance.NextTutorial();
                    }
                }

                BA_Manager.Instance.AddMoney(-WantedBuildingPrefab.GetBuildingPrice());

                // Resetting first zeroes the levels and stash for the new building. It also
                // reactivates the previously saved building, which the next two lines hide before
                // showing the bought one.
                ResetBuildingArea();

                CurrentBuilding.gameObject.SetActive(false);
                WantedBuildingPrefab.gameObject.SetActive(true);
                CurrentBuilding = WantedBuildingPrefab;

                // SaveGame asks every lot to save, and that is how the new BuildingID reaches
                // PlayerPrefs.
                BA_Manager.Instance.SaveGame();

                BA_Manager.Instance.BuildingMenu.CloseMenu();

                if (AdsHandler.Instance != null)
                {
                    AdsHandler.Instance.ShowBanner();
                }

                BA_Manager.Instance.SwitchToCollect();

                
                BA_Manager.Instance.BuildParticles.transform.position = transform.position;
                BA_Manager.Instance.BuildParticles.Play();

                SoundManager.Instance.BuildSound();
            }
        }
    }

    public void UpgradeRevenue()
    {
        // An empty lot (ID 0) cannot be upgraded.
        if (CurrentBuilding.BuildingID != 0)
        {
            if (RevenueLevel < 20)
            {
                if (BA_Manager.Instance.Money >= GetUpgradeprice(RevenueLevel))
                {
                    if (BA_Tutorial.Instance.TutorialActive)
                    {
                        if (BA_Tutorial.Instance.TutorialStage == BA_Tutorial.TutorialStages.Tut_TapToUpgrade)
                        {
                            BA_Tutorial.Instance.NextTutorial();
                        }
                    }

                    // The charge uses the price at the current level. Afterwards the label shows
                    // the price for the new level, or Maxed once level 20 is reached.
                    BA_Manager.Instance.AddMoney(-GetUpgradeprice(RevenueLevel));

                    RevenueLevel += 1;

                    if (RevenueLevel < 20)
                    {
                        Text_RevenueLevelPrice.text = FormatNumber(GetUpgradeprice(RevenueLevel));
                    }
                    else
                    {
                        Text_RevenueLevelPrice.text = "Maxed";
                    }
                    Text_RevenueLevel.text = RevenueLevel.ToString();

                    BA_Manager.Instance.SaveGame();

                    BA_Manager.Instance.UpgradeParticles.transform.position = transform.position;
                    BA_Manager.Instance.UpgradeParticles.Play();
                    SoundManager.Instance.UpgradeSound();
                }
            }
        }
    }

    public void UpgradeSpeed()
    {
        // Same flow as UpgradeRevenue, but for SpeedLevel, which shortens the tick interval: level
        // 4 makes a building at 1 tick per second pay every 0.25 s.
        if (CurrentBuilding.BuildingID != 0)
        {
            if (SpeedLevel < 20)
            {
                if (BA_Manager.Instance.Money >= GetUpgradeprice(SpeedLevel))
                {
                    if (BA_Tutorial.Instance.TutorialActive)
                    {
                        if (BA_Tutorial.Instance.TutorialStage == BA_Tutorial.TutorialStages.Tut_TapToUpgrade)
                        {
                            BA_Tutorial.Instance.NextTutorial();
                        }
                    }

                    BA_Manager.Instance.AddMoney(-GetUpgradeprice(SpeedLevel));

                    SpeedLevel += 1;

                    if (SpeedLevel < 20)
                    {
                        Text_SpeedLevelPrice.text = FormatNumber(GetUpgradeprice(SpeedLevel));
                    }
                    else
                    {
                        Text_SpeedLevelPrice.text = "Maxed";
                    }
                    Text_SpeedLevel.text = SpeedLevel.ToString();

                    BA_Manager.Instance.SaveGame();

                    BA_Manager.Instance.UpgradeParticles.transform.position = transform.position;
                    BA_Manager.Instance.UpgradeParticles.Play();
                    SoundManager.Instance.UpgradeSound();
                }
            }
        }
    }

    public void SwitchTouchMode(BA_Manager.TouchModes Mode)
    {
        // Every overlay is hidden first, so only the one chosen below stays visible.
        Overlay_Collect.SetActive(false);
        Overlay_Build.SetActive(false);
        Overlay_Speed.SetActive(false);
        Overlay_Revenue.SetActive(false);
        Overlay_EmptyLot.SetActive(false);

        // An empty lot shows its empty-lot overlay in every mode except Build, where it shows the
        // build overlay like any other lot.
        if (CurrentBuilding.BuildingID == 0 && Mode != BA_Manager.TouchModes.Build)
        {
            Overlay_EmptyLot.SetActive(true);
            return;
        }

        if (Mode == BA_Manager.TouchModes.Collect)
        {
            Overlay_Collect.SetActive(true);
        }

        if (Mode == BA_Manager.TouchModes.Build)
        {
            Overlay_Build.SetActive(true);
        }

        if (Mode == BA_Manager.TouchModes.UpgradeSpeed)
        {
            Overlay_Speed.SetActive(true);

            // Level and price labels are refreshed each time the mode is entered, so they reflect
            // levels loaded or reset since.
            Text_SpeedLevel.text = SpeedLevel.ToString();

            if (SpeedLevel < 20)
            {
                Text_SpeedLevelPrice.text = FormatNumber(GetUpgradeprice(SpeedLevel));
            }
            else
            {
                Text_SpeedLevelPrice.text = "Maxed";
            }
        }

        if (Mode == BA_Manager.TouchModes.UpgradeRevenue)
        {
            Overlay_Revenue.SetActive(true);

            Text_RevenueLevel.text = RevenueLevel.ToString();

            if (RevenueLevel < 20)
            {
                Text_RevenueLevelPrice.text = FormatNumber(GetUpgradeprice(RevenueLevel));
            }
            else
            {
                Text_RevenueLevelPrice.text = "Maxed";
            }
        }
    }

    void AddMoney (long Amount)
    {
        // Caps the stash at 10^18, below long's maximum of about 9.2 × 10^18.
        if (StackedMoney + Amount < 1000000000000000000)
        {
            StackedMoney += Amount;
        } else
        {
            StackedMoney = 1000000000000000000;
        }

        if (StackedMoney >= 1000000000000000000)
        {
            StackedMoney = 1000000000000000000;    
        }

        Text_StackedMoney.text = FormatNumber(StackedMoney);
        // Each change triggers a save request and plays the BA_ScaleAnimation taken from
        // Overlay_Collect in Awake.
        SaveBuildingArea();

        SA.Animate();
    }

    public void ClaimMoney()
    {
        // An empty stash returns at once, so holding over a lot in collect mode does nothing until
        // money has built up.
        if (StackedMoney == 0)
        {
            return;
        }

        if (BA_Tutorial.Instance.TutorialActive)
        {
            if (BA_Tutorial.Instance.TutorialStage == BA_Tutorial.TutorialStages.Tut_SwipeToCollect)
            {
                BA_Tutorial.Instance.NextTutorial();
            }
        }

        // The manager is credited before the stash is cleared. AddMoney with the negated stash
        // brings it to zero and also refreshes the label, saves the lot and plays the animation.
        BA_Manager.Instance.AddMoney(StackedMoney);
        AddMoney(-StackedMoney);

        BA_Manager.Instance.SaveGame();

        BA_Manager.Instance.CoinParticles.transform.position = transform.position;
        BA_Manager.Instance.CoinParticles.Play();
        SoundManager.Instance.ClaimSound();

    }

    /// <summary>
    /// Price is BuildingPrice / 100 (integer division) plus (8 × (1.07 + BuildingID / 100)) raised
    /// to the given level, truncated. Example: BuildingPrice 500, ID 1, level 2 gives 5 + 8.64²,
    /// which is about 5 + 74 = 79.
    /// </summary>
    public long GetUpgradeprice(long L)
    {
        return (CurrentBuilding.BuildingPrice / 100) + (long)Mathf.Pow(8 * (1.07f + CurrentBuilding.BuildingID / 100f), L);
    }

    /// <summary>
    /// Shortens a number with a suffix for each factor of a thousand: K, M, B, T, then Q. Below 10
    /// of a unit it shows two decimals and from 10 up it shows one: 1,234 gives 1.23K and 12,345
    /// gives 12.3K. The suffix letters are copied literally, and the decimal separator follows the
    /// current culture.
    /// </summary>
    public string FormatNumber(double Value)
    {
        // Everything from 10^16 up stays in Q, so the 10^18 cap reads as 1000Q.
        if (Value >= 10000000000000000)
        {
            return (Value / 1000000000000000).ToString("0.#Q");
        }

        if (Value >= 1000000000000000)
        {
            return (Value / 1000000000000000).ToString("0.##Q");
        }

        if (Value >= 10000000000000)
        {
            return (Value / 1000000000000).ToString("0.#T");
        }

        if (Value >= 1000000000000)
        {
            return (Value / 1000000000000).ToString("0.##T");
        }

        if (Value >= 10000000000)
        {
            return (Value / 1000000000).ToString("0.#B");
        }

        if (Value >= 1000000000)
        {
            return (Value / 1000000000).ToString("0.##B");
        }

        if (Value >= 10000000)
        {
            return (Value / 1000000).ToString("0.#M");
        }

        if (Value >= 1000000)
        {
            return (Value / 1000000).ToString("0.##M");
        }

        if (Value >= 10000)
        {
            return (Value / 1000).ToString("0.#K");
        }

        if (Value >= 1000)
        {
            return (Value / 1000).ToString("0.##K");
        }

        // Values under 1,000 print as whole numbers, with any fraction rounded.
        return Value.ToString("#,0");
    }
}
