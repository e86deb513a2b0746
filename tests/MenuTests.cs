/*
 * Checks the main menu's level grid and the car selection scene. It covers unlocking by per-level
 * preference keys, the timed spawn of each car with its stats, level and price gates, buying, free
 * cash through AdsManager, and starting a level. Each test seeds preferences through Play.Start
 * and presses buttons by name with call commands. It then reads results from PlayerPrefs,
 * AdsManager.Instance.Shown and which objects are active.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu and car selection.</summary>
public class MenuTests
{
    [Fact]
    public void LevelButtonsUnlockAndLeadThroughCarSelection()
    {
        // A preference named by a level number and set to 1 marks that level open. Level 5 is open
        // and level 6 is not, so 5's button works with its lock child hidden, while 6's is
        // disabled with the lock shown. Opening the menu is expected to show one rewarded video.
        Play.Start("MainMenu", ("5", 1));
        Assert.Equal(new[] { AdsManager.AdType.REWARDED_VIDEO }, AdsManager.Instance.Shown);
        Assert.False(Play.Shown("LevelPanel"));
        Play.Do("call MainMenu btnPlay");
        Assert.True(Play.Obj("5").GetComponent<Button>().enabled);
        Assert.False(Play.Obj("5").transform.GetChild(0).gameObject.activeSelf);
        Assert.False(Play.Obj("6").GetComponent<Button>().enabled);
        Assert.True(Play.Obj("6").transform.GetChild(0).gameObject.activeSelf);

        Play.Do("call MainMenu btnLevel 5");
        Assert.Equal("CarSelection", Application.loadedLevelName);
        Assert.Equal(5, PlayerPrefs.GetInt("CurrentLevel"));
        Play.Do("call CarSelectionPanel btnBack");
        // Coming back through btnBack reopens the level panel, while a plain load of the menu
        // keeps it hidden.
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(Play.Shown("LevelPanel"));
        Play.Do("load MainMenu");
        Assert.False(Play.Shown("LevelPanel"));
    }

    [Fact]
    public void BrowsingSpawnsEachCarWithItsStats()
    {
        Play.Start("CarSelection");
        // A wait of 3.5 seconds is used throughout for a spawned car and its stats to be in place.
        Play.Do("wait 3.5");
        Assert.True(Play.Obj("Car1(Clone)").GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(0.5f, Play.Obj("FillerSpeed").GetComponent<Image>().fillAmount);
        Assert.True(Play.Shown("btnPlay"));
        Assert.False(Play.Shown("btnPre"));

        // One second after btnNext, the first car's speed bar is still shown. Only once Car2 has
        // spawned does it read 0.65, with a level notice because no "3" key is set.
        Play.Do("call CarSelectionPanel btnNext", "wait 1");
        Assert.Equal(0.5f, Play.Obj("FillerSpeed").GetComponent<Image>().fillAmount);
        Play.Do("wait 2.5");
        Assert.NotNull(Play.Obj("Car2(Clone)"));
        Assert.Equal(0.65f, Play.Obj("FillerSpeed").GetComponent<Image>().fillAmount);
        Assert.Equal("Unlock At Level 3", Play.Text("InfoText"));
        Assert.True(Play.Shown("btnPre"));
        Play.Do("call CarSelectionPanel btnPre", "wait 3.5");
        Assert.Equal(0.5f, Play.Obj("FillerSpeed").GetComponent<Image>().fillAmount);
        Assert.Null(Play.Obj("Car2(Clone)"));
    }

    [Fact]
    public void NextAndPreviousAreIgnoredWhileACarSwitches()
    {
        Play.Start("CarSelection");
        // A press right after the scene loads is dropped while the first car is still coming in. A
        // second press 0.5 s into a switch is dropped too, so two presses move only one car, in
        // either direction.
        Play.Do("call CarSelectionPanel btnNext", "wait 3.5");
        Assert.Null(Play.Obj("Car2(Clone)"));
        Play.Do("call CarSelectionPanel btnNext", "wait 0.5", "call CarSelectionPanel btnNext", "wait 3.5");
        Assert.NotNull(Play.Obj("Car2(Clone)"));
        Assert.Null(Play.Obj("Car3(Clone)"));

        Play.Start("CarSelection", ("CurrentCar", 3), ("7", 1));
        Play.Do("wait 3.5", "call CarSelectionPanel btnPre", "wait 0.5", "call CarSelectionPanel btnPre", "wait 3.5");
        Assert.NotNull(Play.Obj("Car2(Clone)"));
        Assert.Null(Play.Obj("Car1(Clone)"));
    }

    [Fact]
    public void CarsAreGatedByLevelReachedThenByPurchase()
    {
        // Car 2 is open by level 3 and bought, car 3 has its level but still a price, and car 4
        // needs level 11.
        Play.Start("CarSelection", ("CurrentCar", 2), ("3", 1), ("7", 1), ("Car2Unlocked", "True"));
        Play.Do("wait 3.5");
        Assert.Equal("", Play.Text("InfoText"));
        Assert.True(Play.Shown("btnPlay"));
        Assert.False(Play.Shown("btnBuy"));
        Play.Do("call CarSelectionPanel btnNext", "wait 3.5");
        Assert.Equal("Price: 20,000", Play.Text("InfoText"));
        Assert.False(Play.Shown("btnPlay"));
        Assert.True(Play.Shown("btnBuy"));
        Play.Do("call CarSelectionPanel btnNext", "wait 3.5");
        Assert.Equal("Unlock At Level 11", Play.Text("InfoText"));
        Assert.False(Play.Shown("btnPlay"));
        Assert.False(Play.Shown("btnBuy"));
        Assert.False(Play.Shown("btnNext"));
    }

    [Fact]
    public void BuyingTakesThePriceOrAsksForCash()
    {
        // 25,000 minus the 20,000 price leaves 5,000. That falls short for the next car, so its
        // key stays empty and the free cash offer opens instead.
        Play.Start("CarSelection", ("CurrentCar", 3), ("7", 1), ("TotalCash", 25000));
        Play.Do("wait 3.5", "call CarSelectionPanel ShowHideConfirm");
        Assert.True(Play.Shown("ConfirmationPanel"));
        Play.Do("call CarSelectionPanel btnBuy");
        Assert.Equal(5000, PlayerPrefs.GetInt("TotalCash"));
        Assert.Equal("True", PlayerPrefs.GetString("Car3Unlocked"));
        Assert.True(Play.Shown("btnPlay"));
        Assert.False(Play.Shown("btnBuy"));
        Assert.False(Play.Shown("ConfirmationPanel"));

        Play.Do("call CarSelectionPanel btnNext", "wait 3.5", "call CarSelectionPanel btnBuy");
        Assert.Equal(5000, PlayerPrefs.GetInt("TotalCash"));
        Assert.Equal("", PlayerPrefs.GetString("Car4Unlocked"));
        Assert.True(Play.Shown("FreeCashPanel"));
        Assert.Equal("NOT ENOUGH CASH", Play.Text("AdTitleText"));
    }

    [Fact]
    public void AWatchedAdPaysFreeCash()
    {
        // A watched ad adds 500, so 100 becomes 600 in both the preference and the label.
        Play.Start("CarSelection", ("TotalCash", 100));
        Play.Do("call CarSelectionPanel CallFreeCash false");
        Assert.True(Play.Shown("FreeCashPanel"));
        Assert.Equal("WANT MORE CASH?", Play.Text("AdTitleText"));
        Play.Do("call CarSelectionPanel btnYesCash");
        Assert.Equal(600, PlayerPrefs.GetInt("TotalCash"));
        Assert.Equal("$ 600", Play.Text("TotalCashText"));
        Assert.False(Play.Shown("FreeCashPanel"));
    }

    [Fact]
    public void FreeCashSaysWhyWhenOfflineOrWithNoAd()
    {
        Play.Start("CarSelection", ("TotalCash", 100));
        // With Engine.Online false, Application.internetReachability is NotReachable, which gives
        // the connection message. Back online, an AdsManager that is not ready gives the no-ads
        // message, and cash stays at 100.
        Engine.Online = false;
        Play.Do("call CarSelectionPanel CallFreeCash false", "call CarSelectionPanel btnYesCash");
        Assert.Equal("NO INTERNET CONNECTION. \n TRY AGAIN LATER.", Play.Text("txtDet"));
        Assert.True(Play.Shown("NoadsPanel"));
        Engine.Online = true;
        AdsManager.Instance.Ready = false;
        Play.Do("call CarSelectionPanel btnYesCash");
        Assert.Equal("No ads at this time. \n Try again later.", Play.Text("txtDet"));
        Assert.Equal(100, PlayerPrefs.GetInt("TotalCash"));
        Play.Do("call CarSelectionPanel btnNoadsClose");
        Assert.False(Play.Shown("NoadsPanel"));
        Assert.False(Play.Shown("FreeCashPanel"));
    }

    [Fact]
    public void PlaySavesTheCarAndLoadsTheLevel()
    {
        // With no CurrentCar saved, Play stores car 1, and the scene to load is named by
        // CurrentLevel.
        Play.Start("CarSelection", ("CurrentLevel", 4));
        Play.Do("wait 3.5", "call CarSelectionPanel btnPlay");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentCar"));
        Assert.Equal(new[] { AdsManager.AdType.INTERSTATIAL }, AdsManager.Instance.Shown);
        Assert.Equal("4", Application.loadedLevelName);
    }

    [Fact]
    public void NoAdIsShownWhenShowAdsIsTwo()
    {
        // With ShowAds at 2, the whole trip through menu, car selection, the level and back home
        // records no ad.
        Play.Start("MainMenu", ("ShowAds", 2), ("ShowAgain", "No"));
        Play.Do("call MainMenu btnLevel 1", "wait 3.5", "call CarSelectionPanel btnPlay", "call GameManager btnHome");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Empty(AdsManager.Instance.Shown);
    }
}
