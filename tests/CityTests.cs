/*
 * Scenario tests for the city-building game. Each one seeds PlayerPrefs, starts a scene through
 * the Play base class, drives it with Do commands such as press, tap, swipe, stick, key and wait,
 * then checks the text from Screen(), the Log lines, the saved prefs or fields of the lots and
 * BA_Manager. Prefs are written before Start, since C2 finds the saved city already loaded when
 * Start returns. InGame sets up a returning player who has finished the tutorial. Money figures
 * trace from a starting wallet of 5600, shown as 5.6K, and a House that costs 500.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class CityTests : Play
{
    /// <summary>
    /// The small urban lot, whose saved state most tests seed through keys prefixed
    /// Lot_Urban_Small_.
    /// </summary>
    static BA_BuildingArea Lot => Get<BA_BuildingArea>("Lot_Urban_Small");
    static long Money => BA_Manager.Instance.Money;
    static Vector3 Camera => Host.Find("MainCamera").transform.position;

    // A returning player, tutorial done, with this building on the small urban lot, in play.
    void InGame(int Building = 1)
    {
        // Tutorial 1 skips the tutorial; C9 leaves it unset and gets the tutorial panels instead.
        PlayerPrefs.SetInt("Tutorial", 1);
        // Building 0 gives a lot that C6 and C13 then build a House on.
        PlayerPrefs.SetInt("Lot_Urban_Small_BuildingID", Building);
        Start(1);
        Do("press Play", "wait 2");
    }

    [Fact]
    public void C1_TheSplashFadesIntoTheCityMenu()
    {
        Start(0);
        Do("wait 3");
        Assert.Equal(0, Engine.LoadedScene);
        Do("wait 1");
        Assert.Equal(1, Engine.LoadedScene);
        Assert.Contains("Canvas/UI_MainMenu/Play", Screen());
    }

    [Fact]
    public void C2_StartLoadsTheSavedCity()
    {
        PlayerPrefs.SetString("BA_Money", "12345");
        PlayerPrefs.SetInt("Lot_Urban_Small_BuildingID", 2);
        PlayerPrefs.SetInt("Lot_Urban_Small_SpeedLevel", 3);
        PlayerPrefs.SetString("Lot_Urban_Small_StackedMoney", "700");
        Start(1);
        Assert.Equal(12345, Money);
        Assert.Equal(3, Lot.SpeedLevel);
        string Shown = Screen();
        Assert.Contains("Lot_Urban_Small/Apartments", Shown);
        Assert.Contains("Lot_Urban_Small/Overlay/Overlay_Collect/Text_StackedMoney: 700", Shown);
    }

    [Fact]
    public void C3_PlayFadesIntoTheGameWithAnAdAndTheBanner()
    {
        Start(1);
        Do("press Play", "wait 2");
        string Shown = Screen();
        Assert.DoesNotContain("UI_MainMenu", Shown);
        Assert.Contains("Canvas/UI_InGame/Text_Money: 5.6K", Shown);
        Assert.Contains("[Ads] interstitial shown", Log);
        Assert.Contains("[Ads] banner shown", Log);
    }

    [Fact]
    public void C4_IncomeTicksPileUpOnTheLotAndAreSaved()
    {
        InGame();
        long Before = Lot.StackedMoney;
        Do("wait 5");
        // Five seconds of House income add 40 to 50, leaving room for where the ticks fall within
        // the wait.
        Assert.InRange(Lot.StackedMoney - Before, 40, 50);
        // The saved stack may trail the live one by up to 10, so a save after every tick is not
        // required.
        Assert.InRange(long.Parse(PlayerPrefs.GetString("Lot_Urban_Small_StackedMoney")), Lot.StackedMoney - 10, Lot.StackedMoney);
        Assert.Contains("Text_StackedMoney: " + Lot.StackedMoney, Screen());
    }

    [Fact]
    public void C5_SwipingCollectsTheStackIntoTheWalletOnce()
    {
        PlayerPrefs.SetString("Lot_Urban_Small_StackedMoney", "700");
        InGame();
        long Wallet = Money, Stack = Lot.StackedMoney;
        Do("swipe Lot_Urban_Small Lot_Urban_Medium");
        Assert.Equal(Wallet + Stack, Money);
        Assert.InRange(Lot.StackedMoney, 0, 10);
        Assert.Equal(Money.ToString(), PlayerPrefs.GetString("BA_Money"));
        // One claim sound only, although the swipe also crosses the medium lot, which holds
        // nothing.
        Assert.Single(Log, "Sound: Claim");
    }

    [Fact]
    public void C6_TheBuildMenuShowsPricesAndBuysWhatTheWalletCovers()
    {
        InGame(0);
        Do("press Build", "tap Lot_Urban_Small");
        string Menu = Screen();
        Assert.Contains("Construct_1/Title: House", Menu);
        Assert.Contains("Construct_1/Revenue: 36K", Menu);
        Assert.Contains("Construct_1/Price: 500", Menu);
        Assert.Contains("Construct_1/Preview [Urban_RT_1]", Menu);
        Assert.Contains("Construct_2/Price: 5.5K", Menu);
        Assert.DoesNotContain("Construct_3", Menu);
        Do("press BuyHouse");
        Assert.Equal(5100, Money);
        Assert.Contains("Lot_Urban_Small/House", Screen());
        Do("press Build", "tap Lot_Urban_Small", "press Construct_2");
        // Construct_2 costs 5.5K, more than the 5100 left, so nothing is bought and the build menu
        // stays open.
        Assert.Equal(5100, Money);
        Assert.Equal("House", Lot.CurrentBuilding.BuildingName);
        Assert.Contains("Canvas/BuildMenu", Screen());
    }

    [Fact]
    public void C7_UpgradesRaiseRevenueAndSpeedUpToMaxed()
    {
        PlayerPrefs.SetInt("Lot_Urban_Small_RevenueLevel", 19);
        PlayerPrefs.SetString("BA_Money", "1000000000000000000");
        InGame();
        // The revenue tap at 19 pays GetUpgradeprice(19), the second tap at the level 20 cap pays
        // nothing, and the speed tap from level 1 pays GetUpgradeprice(1).
        long Price = Lot.GetUpgradeprice(19) + Lot.GetUpgradeprice(1);
        Do("press Revenue", "tap Lot_Urban_Small", "tap Lot_Urban_Small");
        string Shown = Screen();
        Assert.Contains("Text_RevenueLevel: 20", Shown);
        Assert.Contains("Text_RevenueLevelPrice: Maxed", Shown);
        Do("press Speed", "tap Lot_Urban_Small");
        Assert.Equal(1000000000000000000 - Price, Money);
        Assert.Contains("Text_SpeedLevelPrice: " + Lot.FormatNumber(Lot.GetUpgradeprice(2)), Screen());
        long Stack = Lot.StackedMoney;
        Do("wait 2");
        // At the raised revenue each tick adds 32,000,000, and speed 2 fits 3 or 4 ticks into the
        // two seconds.
        Assert.Equal(0, (Lot.StackedMoney - Stack) % 32000000);
        Assert.InRange(Lot.StackedMoney - Stack, 3 * 32000000, 4 * 32000000);
    }

    [Fact]
    public void C8_TouchModesSwitchTheOverlaysAndEscapeGoesBackToCollect()
    {
        InGame();
        Do("press Speed");
        string Shown = Screen();
        Assert.Contains("Canvas/UI_InGame/Speed [ButtonOn]", Shown);
        Assert.Contains("Lot_Urban_Small/Overlay/Overlay_Speed/Text_SpeedLevel: 1", Shown);
        Assert.Contains("Lot_Urban_Medium/Overlay/Overlay_EmptyLot", Shown);
        Do("press Build");
        Assert.Contains("Lot_Urban_Medium/Overlay/Overlay_Build", Screen());
        Do("key Escape");
        Shown = Screen();
        Assert.Contains("Canvas/UI_InGame/Collect [ButtonOn]", Shown);
        Assert.Contains("Lot_Urban_Small/Overlay/Overlay_Collect", Shown);
        Assert.DoesNotContain("Overlay_Build", Shown);
    }

    [Fact]
    public void C9_TheTutorialWalksThroughItsEightSteps()
    {
        Start(1);
        Do("press Play", "wait 2");
        Assert.Contains("Canvas/Tut_BuildMode", Screen());
        (string Command, string Panel)[] Steps = {
            ("press Build", "Tut_StartBuilding"), ("tap Lot_Urban_Small", "Tut_BuildHouse"), ("press CloseMenu", "Tut_BuildHouse"),
            ("press Construct_1", "Tut_UpgradeMenu"), ("press Revenue", "Tut_TapToUpgrade"), ("tap Lot_Urban_Small", "Tut_CollectMode"),
            ("press Collect", "Tut_SwipeToCollect"), ("wait 2", "Tut_SwipeToCollect"), ("swipe Lot_Urban_Small", "Tut_CameraControls") };
        // Each command must leave the named panel on screen; pressing CloseMenu and waiting 2
        // seconds keep the step where it was.
        foreach ((string Command, string Panel) in Steps)
        {
            Do(Command);
            Assert.Contains("Canvas/" + Panel, Screen());
        }
        Do("stick 0 1 0.5");
        Assert.DoesNotContain("Canvas/Tut_", Screen());
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
    }

    [Fact]
    public void C10_TheJoystickMovesTheCameraWithinTheCityBounds()
    {
        InGame();
        Do("stick 0.5 0 1");
        // Half deflection for one second moves the camera from -40 to about -39; precision 1
        // compares to one decimal place.
        Assert.Equal(-39, Camera.x, 1);
        Do("stick 1 -1 40");
        // Forty seconds of full push leaves the camera pinned at x -20 and z -50.
        Assert.Equal(new[] { -20f, 16f, -50f }, new[] { Camera.x, Camera.y, Camera.z });
    }

    [Fact]
    public void C11_TheReferenceLotRendersAPreviewOfEachBuilding()
    {
        Start(1);
        Do("wait 1");
        Assert.Contains("RenderCam draws House into Urban_RT_1", Log);
        Assert.Contains("RenderCam draws Stadium into Stadium_RT_1", Log);
        Assert.Null(Host.Find("RenderCam"));
        Assert.InRange(Get<BA_BuildingArea>("Lot_Reference").ChildBuildings.Last().transform.localScale.x, 0.1f, 11.9f);
        Assert.DoesNotContain("Lot_Reference", Screen());
    }

    [Fact]
    public async Task APreviewOutOfTheRenderCamerasSightShrinksOnlyToZero()
    {
        Host.Start(1);
        Transform Stadium = Get<BA_BuildingArea>("Lot_Reference").ChildBuildings.Last().transform;
        Stadium.localPosition = new Vector3(0, 0, -20);
        // The frame runs on a worker so that a render loop that never ends fails the test after 10
        // seconds instead of hanging the run.
        Task Render = Task.Run(() => Do("wait 1"));
        Assert.Same(Render, await Task.WhenAny(Render, Task.Delay(10000)));
        Assert.Null(Host.Find("RenderCam"));
        // Moved to z -20, the stadium shrinks to a scale of at most 0.025 but not below zero.
        Assert.InRange(Stadium.localScale.x, 0, 0.025f);
    }

    [Fact]
    public void C12_EveryFiveMinutesAnAdBreakEndsWithTheRatePrompt()
    {
        Start(1);
        // No rating prompt by 299 seconds; by 302 the five-minute ad break has run, ended with the
        // prompt, and its fade image is gone.
        Do("wait 299");
        Assert.DoesNotContain(Log, L => L.StartsWith("[Rate]"));
        Do("wait 3");
        Assert.Contains("[Ads] interstitial shown", Log);
        Assert.Contains(Log, L => L.StartsWith("[Rate]"));
        Assert.DoesNotContain("FadeImage", Screen());
    }

    [Fact]
    public void C13_TheCitySurvivesARestart()
    {
        string File = System.IO.Path.GetTempFileName();
        // Open clears the in-memory prefs, so it has to come before InGame writes its keys.
        PlayerPrefs.Open(File);
        InGame(0);
        Do("press Build", "tap Lot_Urban_Small", "press BuyHouse", "wait 1");
        PlayerPrefs.Save();
        // Reopening drops everything in memory and reads the file back, so the city checked below
        // comes only from what Save wrote.
        PlayerPrefs.Open(File);
        System.IO.File.Delete(File);
        Start(1);
        Assert.Equal(5100, Money);
        Assert.Contains("Lot_Urban_Small/House", Screen());
    }

    [Fact]
    public void C14_HelpOpensAndClosesThroughTheManager()
    {
        InGame();
        Do("press Help");
        Assert.Contains("Canvas/UI_Help/HelpText", Screen());
        Do("press CloseHelp");
        Assert.DoesNotContain("UI_Help", Screen());
    }

    [Fact]
    public void FormatNumberShortensEachSuffixBand()
    {
        Start(1);
        // Traced: 1500 gives 1.5K, 1234567890 gives 1.23B with two decimals, and the 1e18 cap
        // gives 1000Q.
        Assert.Equal(new[] { "999", "1.5K", "123.5K", "12.3M", "123.5M", "1.23B", "12.3T", "1.5Q", "1000Q" },
            new double[] { 999, 1500, 123456, 12345678, 123456789, 1234567890, 12345678901234, 1.5e15, 1e18 }.Select(Lot.FormatNumber));
    }

    [Fact]
    public void UpgradePricesFollowTheBasePriceAndID()
    {
        InGame();
        Assert.Equal(new long[] { 13, 79 }, new long[] { Lot.GetUpgradeprice(1), Lot.GetUpgradeprice(2) });
    }

    [Fact]
    public void WalletAndStackStopAtTenToTheEighteen()
    {
        PlayerPrefs.SetString("Lot_Urban_Small_StackedMoney", "999999999999999995");
        PlayerPrefs.SetString("BA_Money", "999999999999999999");
        InGame();
        // A stack saved 5 below 10^18 already sits at the 10^18 cap once the game is in play.
        Assert.Equal(1000000000000000000, Lot.StackedMoney);
        Do("swipe Lot_Urban_Small");
        Assert.Equal(1000000000000000000, Money);
        Assert.Contains("Text_Money: 1000Q", Screen());
    }

    [Fact]
    public void LotsRefuseUpgradesWhenEmptyAndBuildingsOfAnotherGround()
    {
        InGame();
        // A revenue tap and a BuyHouse on the empty medium lot are both refused, so the wallet
        // keeps its 5600.
        Do("press Revenue", "tap Lot_Urban_Medium", "press Build", "tap Lot_Urban_Medium", "press BuyHouse");
        Assert.Equal(5600, Money);
        Assert.Equal(1, Get<BA_BuildingArea>("Lot_Urban_Medium").RevenueLevel);
        Assert.Equal("EmptyLot", Get<BA_BuildingArea>("Lot_Urban_Medium").CurrentBuilding.BuildingName);
    }

    [Fact]
    public void TheCameraStaysPutOutsideTheTutorialsCameraStep()
    {
        Start(1);
        Do("press Play", "wait 2", "stick 1 0 1");
        // Without the Tutorial pref the tutorial is running, and outside its camera step the stick
        // leaves the camera at -40.
        Assert.Equal(-40, Camera.x);
    }
}
