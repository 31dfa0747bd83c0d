/*
 * Scenario tests for the level game in scene 2, driven through the Play base class with Do
 * commands, Screen() text and Log lines. They cover the level select that Game_LevelsUnlocked
 * locks; starting, pausing, finishing and failing levels with their sounds, ads and analytics
 * lines; skins and inventories unlocked by reward videos; the ShowRateMe rating count; and
 * GameManager.CentsToString.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelGameTests : Play
{
    /// <summary>
    /// Looked up on every use, since a scene load rebuilds Engine's roots and a kept reference
    /// would point to an object outside them.
    /// </summary>
    static GameManager GM => Object.FindObjectOfType<GameManager>();

    void InLevel(int Button = 1)
    {
        Start(2);
        // Level buttons are named Level (n), the first being Level (1).
        Do("press Play", "press Level (" + Button + ")", "wait 1");
    }

    [Fact]
    public void L1_LevelSelectionLocksWhatIsNotUnlocked()
    {
        PlayerPrefs.SetInt("Game_LevelsUnlocked", 2);
        Start(2);
        Do("press Play");
        string Shown = Screen();
        Assert.DoesNotContain("Level (2)/LevelLock", Shown);
        Assert.Contains("Level (3)/LevelLock", Shown);
        Do("press Level (3)", "wait 1");
        // Level 3 is locked, so the game stays paused; level 2 opens and sets CurrentLevel to 1,
        // counting from 0.
        Assert.True(GM.PauseGame);
        Do("press Level (2)", "wait 1");
        Assert.False(GM.PauseGame);
        Assert.Equal(1, GM.CurrentLevel);
    }

    [Fact]
    public void L2_StartingALevelFadesInTheTutorialThatTheCoinAdvances()
    {
        InLevel();
        string Shown = Screen();
        Assert.Contains("Canvas/UI_Tutorial/UI_Tut_1/Coin", Shown);
        Assert.Contains("Canvas/UI_InGame/Pause", Shown);
        Assert.Contains("[Ads] banner shown", Log);
        // The coin moves the tutorial on within a second, and after 12 seconds the tutorial is
        // gone.
        Do("wait 1");
        Assert.Contains("Canvas/UI_Tutorial/UI_Tut_2", Screen());
        Do("wait 11");
        Assert.DoesNotContain("UI_Tutorial", Screen());
    }

    [Fact]
    public void L3_EscapePausesAndResumes()
    {
        InLevel();
        Do("key Escape");
        Assert.Contains("Canvas/UI_PauseMenu/Resume", Screen());
        // Pausing hides the banner as its last logged step.
        Assert.Equal("[Ads] banner hidden", Log.Last());
        Do("press Resume");
        Assert.False(GM.PauseGame);
        Assert.Contains("Canvas/UI_InGame/Pause", Screen());
    }

    [Fact]
    public void L4_FinishingALevelUnlocksTheNextAndOffersIt()
    {
        InLevel();
        Do("finish", "wait 2");
        // Finishing level 1 raises the unlocked count to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("Game_LevelsUnlocked"));
        Assert.Contains("Canvas/UI_LevelFinished/NextLevel/Label: Next Level", Screen());
        Assert.Contains("Sound: Finish", Log);
        Assert.Contains("[Ads] interstitial shown", Log);
        Assert.Contains("[Analytics] Gameplay / Level / Finished: 0 / 1", Log);
    }

    [Fact]
    public void L5_GameOverShowsTheFailedScreen()
    {
        InLevel();
        Do("fail", "wait 2");
        Assert.Contains("Canvas/UI_LevelFailed/Replay", Screen());
        Assert.Contains("Sound: GameOver", Log);
        Assert.Contains("[Analytics] Gameplay / Level / GameOver / 1", Log);
    }

    [Fact]
    public void L6_NextLevelReplayAndMainMenuLeaveTheResultScreens()
    {
        InLevel();
        Do("finish", "wait 2", "press NextLevel");
        Assert.Equal(1, GM.CurrentLevel);
        Assert.Contains("Canvas/UI_InGame/Pause", Screen());
        Do("fail", "wait 2", "press Replay", "wait 1");
        Assert.False(GM.PauseGame);
        // The analytics line is matched exactly, including the two spaces before the slash.
        Assert.Contains("[Analytics] Gameplay / Level / Replay game  / 1", Log);
        Do("fail", "wait 2", "press MainMenu");
        Assert.Contains("Canvas/UI_MainMenu/Play", Screen());
        Assert.True(GM.PauseGame);
    }

    [Fact]
    public void L7_ALockedSkinIsUnlockedByTheRewardVideo()
    {
        Start(2);
        Do("press Skins", "press Skin_1");
        Assert.Contains("[Ads] reward video playing", Log);
        // While the reward video plays nothing is unlocked; once it ends, within six seconds, skin
        // 1 is selected and worn.
        Assert.Equal(0, PlayerPrefs.GetInt("VendingMachineSkin_1_Unlocked"));
        Do("wait 6");
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedMaterial"));
        Assert.Contains("VendingMachine [Skin_1]", Screen());
        Do("press Skin_0");
        Assert.Contains("VendingMachine [Skin_0]", Screen());
    }

    [Fact]
    public void L8_ALockedInventoryIsUnlockedByTheRewardVideo()
    {
        Start(2);
        Do("press Inventory", "press Inventory_2");
        // The locked inventory is chosen only once its video ends.
        Assert.Equal(0, GM.InventoryID);
        Do("wait 6");
        Assert.Equal(2, GM.InventoryID);
        Assert.Equal(2, PlayerPrefs.GetInt("InventoryID"));
    }

    [Fact]
    public void L9_InstantCashPlaysARewardVideoThatGrantsNothing()
    {
        InLevel();
        Do("press InstantCash", "wait 6");
        Assert.Contains("[Analytics] Ads / Reward video / Called: Instant cash / 1", Log);
        Assert.Contains("Instant cash: no wallet to add it to", Log);
    }

    [Fact]
    public void L10_CentsAreShownAsDollarsAndCents()
    {
        Start(2);
        Do("cents 1234");
        // 1234 cents are 12 dollars and 34 cents.
        Assert.Equal("$:12,34", Log.Last());
    }

    [Fact]
    public void L11_TheSmallBehavioursMoveTheirObjects()
    {
        Start(2);
        Do("wait 1");
        // Sampled after a second and again 0.2 seconds later, the ad's scale and the background's
        // angle must have changed.
        float Ad = Host.Find("HouseAd").transform.localScale.x, Background = Host.Find("UI_RotatingBG").transform.eulerAngles.z;
        Do("wait 0.2");
        Assert.NotEqual(Ad, Host.Find("HouseAd").transform.localScale.x);
        Assert.NotEqual(Background, Host.Find("UI_RotatingBG").transform.eulerAngles.z);
        Assert.InRange(Host.Find("Sign").transform.eulerAngles.y, 16.5f, 16.9f);
        Assert.False(Get<MeshRenderer>("InvisibleWall").enabled);
        Do("press Inventory");
        Assert.Contains("Canvas/UI_InventoryMenu/Inventory_1", Screen());
        Do("press Close");
        Assert.Contains("Canvas/UI_InGame/Pause", Screen());
    }

    [Fact]
    public void CentsArePaddedToTwoDigitsAndNegativesShowZero()
    {
        Start(2);
        // 5 becomes $:00,05 with both parts padded to two digits, and -5 shows as $:00,00.
        Assert.Equal(new[] { "$:00,05", "$:01,00", "$:123,45", "$:00,00" }, new[] { 5, 100, 12345, -5 }.Select(GM.CentsToString));
    }

    [Fact]
    public void ALevelButtonTakesTheLastNumberOfItsName()
    {
        Start(2);
        Do("press Play");
        Host.Find("Level (5)").name = "Level (12)";
        Do("press Back", "press Play");
        // Renamed to Level (12) and the menu reopened, the button reads 12 from its name; level 12
        // is locked, so the game stays paused.
        Get<Game_LevelButton>("Level (12)").LevelButtonPressed();
        Do("wait 1");
        Assert.True(GM.PauseGame);
        Assert.Contains("Level (12)/LevelLock", Screen());
    }

    [Fact]
    public void FinishingCountsUnlocksUpOnlyAndAsksForARatingEveryThirdTime()
    {
        PlayerPrefs.SetInt("Game_LevelsUnlocked", 4);
        PlayerPrefs.SetInt("ShowRateMe", 1);
        InLevel();
        Do("finish", "wait 2");
        // A finish never lowers the unlocked count.
        Assert.Equal(4, PlayerPrefs.GetInt("Game_LevelsUnlocked"));
        Assert.DoesNotContain("[Store] rating page opened", Log);
        Do("press Replay", "wait 1", "finish", "wait 2");
        // From a count of 1, the first finish opens no rating page and the second does, after
        // which ShowRateMe reads 0.
        Assert.Contains("[Store] rating page opened", Log);
        Assert.Equal(0, PlayerPrefs.GetInt("ShowRateMe"));
    }

    [Fact]
    public void TheFourthLevelShowsTheInterstitialAndKeepsTheRateCount()
    {
        PlayerPrefs.SetInt("Game_LevelsUnlocked", 4);
        PlayerPrefs.SetInt("ShowRateMe", 2);
        InLevel(4);
        Do("finish", "wait 2");
        Assert.Contains("[Ads] interstitial shown", Log);
        // Level 4's finish shows the interstitial and leaves the rating count at 2.
        Assert.Equal(2, PlayerPrefs.GetInt("ShowRateMe"));
    }

    [Fact]
    public void EscapeIsIgnoredOnTheMainMenuAndResultScreens()
    {
        Start(2);
        Do("key Escape");
        Assert.Contains("Canvas/UI_MainMenu/Play", Screen());
        InLevel();
        // Escape changes nothing on the main menu or the failed screen.
        Do("fail", "wait 2", "key Escape");
        Assert.Contains("Canvas/UI_LevelFailed/Replay", Screen());
    }

    [Fact]
    public void EveryUnlockedSkinHidesTheNewSkinsNote()
    {
        PlayerPrefs.SetInt("VendingMachineSkin_1_Unlocked", 1);
        PlayerPrefs.SetInt("VendingMachineSkin_2_Unlocked", 1);
        Start(2);
        Do("wait 0.1");
        Assert.DoesNotContain("NewSkins", Screen());
    }
}
