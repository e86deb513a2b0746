/*
 * Plays race levels through their countdown, the rating and intro panels, settings, boost, pause,
 * losing, winning and leaving. It checks the outcome in game objects, static flags such as
 * PositionManager.startGame, Time.timeScale and saved preferences. Play.Race skips the rating
 * panel by saving ShowAgain as No, while Play.Start lets it appear. Both start from empty
 * preferences, so unset counters and cash read 0. Count and Released are probes for a countdown
 * image and for whether both an AI car and the player may drive.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A race level from its start to its end panels.</summary>
public class RaceTests
{
    static bool Count(string image) { return Play.Obj(image).GetComponent<Image>().enabled; }

    static bool Released()
    {
        return Play.Obj("AICar1").GetComponent<RCC_AICarController>().enabled && LevelManagerNormal.Player.GetComponent<RCC_CarControllerV3>().enabled;
    }

    [Fact]
    public void TheChosenCarStartsAfterTheCountdown()
    {
        // CurrentCar 3 picks PlayerCar3, which is placed at z 20 and handed to both cameras, and
        // the cars stay held until the countdown ends.
        Play.Race(2, ("CurrentCar", 3));
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Assert.Equal("PlayerCar3(Clone)", player.name);
        Assert.Equal(20f, player.transform.position.z);
        Assert.Same(player.transform, Play.Obj("RCCCamera").GetComponent<RCC_Camera>().playerCar);
        Assert.Same(player.transform, Play.Obj("FixedCam").GetComponent<RCC_FixedCamera>().currentCar);
        Assert.False(Released());
        // In race time, 3 shows by 1.4 s and 2 replaces it by 2.9 s. Go appears by 5.9 s while the
        // minimap is still scaled to 0. By 6.9 s Go is gone, the cars are free, startGame is set
        // and the minimap is full size.
        Play.Do("wait 1.4");
        Assert.True(Count("Count3"));
        Play.Do("wait 1.5");
        Assert.False(Count("Count3"));
        Assert.True(Count("Count2"));
        Play.Do("wait 3");
        Assert.True(Count("Go"));
        Assert.False(PositionManager.startGame);
        Assert.Equal(0f, Play.Obj("MiniMap").transform.localScale.x);
        Play.Do("wait 1");
        Assert.False(Count("Go"));
        Assert.True(Released());
        Assert.True(PositionManager.startGame);
        Assert.Equal(1f, Play.Obj("MiniMap").transform.localScale.x);
    }

    [Fact]
    public void NoCarChosenRacesTheFirstAndSkipRestartsTheCountdown()
    {
        Play.Race(2);
        Assert.Equal("PlayerCar1(Clone)", LevelManagerNormal.Player.name);
        // Skip at 3 s starts the countdown over. At 7.5 s, past the usual 6.9 s release, the cars
        // are still held, and by 10 s they go.
        Play.Do("wait 3", "call LevelManager btnSkip", "wait 4.5");
        Assert.False(Released());
        Play.Do("wait 2.5");
        Assert.True(Released());
    }

    [Fact]
    public void RatingPanelAndIntroHoldTheRaceUntilAnswered()
    {
        Play.Start("1", ("CurrentLevel", 1));
        Assert.Equal("Level 1", Play.Text("LevelNoText"));
        Assert.True(Play.Shown("LikeUsPanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("RaceMusic", Play.Obj("MusicManager").GetComponent<AudioSource>().clip.name);
        // The intro text keeps typing although timeScale is 0, with 15 to 25 characters in after
        // one second. StartsWith takes the expected start first, so the typed text must be a
        // prefix of the sentence.
        Play.Do("wait 1");
        string typed = Play.Text("NotificationText");
        Assert.InRange(typed.Length, 15, 25);
        Assert.StartsWith(typed, "My name is barry allen");
        // Later closes the rating panel, but the intro keeps time stopped. The first Continue
        // shows the intro's end and the second closes it and restores timeScale 1.
        Play.Do("call GameManager btnLikeUsLater");
        Assert.False(Play.Shown("LikeUsPanel"));
        Assert.Equal(0, Time.timeScale);
        Play.Do("call GameManager btnContinue");
        Assert.EndsWith("I am The Flash.", Play.Text("NotificationText"));
        Assert.True(Play.Shown("NotificationPanel"));
        Play.Do("call GameManager btnContinue");
        Assert.False(Play.Shown("NotificationPanel"));
        Assert.Equal(1, Time.timeScale);
        Play.Do("wait 7");
        Assert.True(PositionManager.startGame);
    }

    [Fact]
    public void RatingPanelComesBackUntilToldNo()
    {
        // With no ShowAgain saved, the rating panel opens. Later lets it return on the next load,
        // No keeps it away, and on level 2 either answer restores timeScale 1 at once.
        Play.Start("2");
        Play.Do("call GameManager btnLikeUsLater");
        Assert.Equal(1, Time.timeScale);
        Play.Do("load 2");
        Assert.True(Play.Shown("LikeUsPanel"));
        Play.Do("call GameManager btnLikeUsNo");
        Assert.Equal(1, Time.timeScale);
        Play.Do("load 3");
        Assert.False(Play.Shown("LikeUsPanel"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SoundMusicAndControlSettings()
    {
        Play.Race(2);
        // SoundMute holds "Mute" or an empty string, and a muted music source and its icon must
        // survive a restart.
        Play.Do("call GameManager btnSound");
        Assert.Equal("Mute", PlayerPrefs.GetString("SoundMute"));
        Assert.False(Play.Icon("SoundButton"));
        Play.Do("call GameManager btnSound");
        Assert.Equal("", PlayerPrefs.GetString("SoundMute"));
        Assert.True(Play.Icon("SoundButton"));

        Play.Do("call GameManager btnMusic");
        Assert.True(Play.Obj("MusicManager").GetComponent<AudioSource>().mute);
        Assert.False(Play.Icon("MusicButton"));
        Play.Do("call GameManager btnRestart", "wait 0.1");
        Assert.True(Play.Obj("MusicManager").GetComponent<AudioSource>().mute);
        Assert.False(Play.Icon("MusicButton"));
        Play.Do("call GameManager btnMusic");
        Assert.False(Play.Obj("MusicManager").GetComponent<AudioSource>().mute);
        Assert.True(Play.Icon("MusicButton"));

        // Tilt and steering each light only their own icon and set their own RCC_Settings flag.
        // Arrows is saved as Control 0 and clears the steering wheel flag.
        Play.Do("call GameManager btnControlTilt");
        Assert.Equal(new[] { false, true, false }, new[] { Play.Icon("ButtonArrows"), Play.Icon("ButtonTilt"), Play.Icon("ButtonSteering") });
        Assert.True(RCC_Settings.instance.useAccelerometerForSteering);
        Play.Do("call GameManager btnControlSteering");
        Assert.Equal(new[] { false, false, true }, new[] { Play.Icon("ButtonArrows"), Play.Icon("ButtonTilt"), Play.Icon("ButtonSteering") });
        Assert.False(RCC_Settings.instance.useAccelerometerForSteering);
        Assert.True(RCC_Settings.instance.useSteeringWheelForSteering);
        Play.Do("call GameManager btnControlArrow");
        Assert.Equal(0, PlayerPrefs.GetInt("Control"));
        Assert.True(Play.Icon("ButtonArrows"));
        Assert.False(RCC_Settings.instance.useSteeringWheelForSteering);
    }

    [Fact]
    public void BoostSpendsTheMeterAndNeedsHalfASecond()
    {
        Play.Race(2);
        // The meter holds 5 s and drains while boosting. After 2 s about 3 remain, by 5.2 s it is
        // empty and boosting has stopped, and an empty meter cannot start a new boost.
        Assert.Equal(5f, PlayerController.BoostTime);
        Play.Do("call GameManager btnBoost", "wait 2");
        Assert.True(PlayerController._boosting);
        Assert.InRange(PlayerController.BoostTime, 2.9f, 3.1f);
        Play.Do("wait 3.2");
        Assert.False(PlayerController._boosting);
        Assert.Equal(0f, PlayerController.BoostTime);
        Play.Do("call GameManager btnBoost");
        Assert.False(PlayerController._boosting);
    }

    [Fact]
    public void PauseByButtonOrEscapeUntilTheRaceEnds()
    {
        Play.Race(2);
        Play.Do("call GameManager btnPause_Resume");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Play.Shown("PausePanel"));
        // Escape toggles the pause just as the button does. After GameOver, Escape must leave time
        // running with no pause panel. In level 1 it must not pause while the rating panel is up,
        // nor show the panel while the intro holds time at 0.
        Play.Do("key Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Play.Shown("PausePanel"));
        Play.Do("key Escape");
        Assert.Equal(0, Time.timeScale);
        Play.Do("call GameManager btnPause_Resume", "call GameManager GameOver", "key Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Play.Shown("PausePanel"));

        Play.Start("1");
        Play.Do("key Escape", "call GameManager btnLikeUsLater", "key Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Play.Shown("PausePanel"));
    }

    [Fact]
    public void LosingEndsTheRaceAndEverySecondLossOffersTheStore()
    {
        Play.Race(5, ("CurrentCar", 1));
        // Losing after the start hides the race UI, stops the AI car and lets an AI controller
        // drive the player car. It also fixes the camera and counts one loss in GOcounter.
        Play.Do("wait 7", "call GameManager GameOver");
        Assert.False(Play.Shown("UICanvas1"));
        Assert.False(Play.Obj("UICanvas2").GetComponent<Canvas>().enabled);
        Assert.False(Play.Shown("PowerUps"));
        Assert.False(Play.Shown("CheckPoints"));
        Assert.False(Play.Obj("AICar1").GetComponent<RCC_AICarController>().enabled);
        Assert.NotNull(LevelManagerNormal.Player.GetComponent<RCC_AICarController>());
        Assert.Equal(RCC_Camera.CameraMode.FIXED, Play.Obj("RCCCamera").GetComponent<RCC_Camera>().cameraMode);
        Assert.True(Play.Shown("GameOverPanel"));
        Assert.False(PositionManager.startGame);
        Assert.Equal(1, PlayerPrefs.GetInt("GOcounter"));

        // The second counted loss swaps the game over panel for the store offer and sets GOcounter
        // back to 0.
        Play.Do("load 5", "call GameManager GameOver");
        Assert.True(Play.Shown("GotoStorePanel"));
        Assert.False(Play.Shown("GameOverPanel"));
        Assert.Equal(0, PlayerPrefs.GetInt("GOcounter"));
        Play.Do("call GameManager btnGotoStore");
        Assert.Equal("CarSelection", Application.loadedLevelName);
    }

    [Theory]
    [InlineData("3", 1, "")]
    [InlineData("5", 2, "")]
    [InlineData("9", 2, "True")]
    [InlineData("14", 4, "")]
    public void LossesAreNotCountedBelowLevel4OrWithTheBandsCar(string level, int car, string nextCarBought)
    {
        // Each row expects GOcounter to stay 0: level 3, level 5 with car 2, level 9 with car 2
        // once car 3 is bought, and level 14 with car 4.
        Play.Race(int.Parse(level), ("CurrentCar", car), ("Car3Unlocked", nextCarBought));
        Play.Do("call GameManager GameOver");
        Assert.Equal(0, PlayerPrefs.GetInt("GOcounter"));
    }

    [Fact]
    public void OnlyTheFirstEndOfARaceCounts()
    {
        Play.Race(5, ("CurrentCar", 1));
        // Of two GameOvers and a later win, only the first loss counts: GOcounter is 1, no
        // completion panel shows and no cash is paid. A win first likewise keeps a later game over
        // panel hidden.
        Play.Do("call GameManager GameOver", "call GameManager GameOver", "call GameManager LevelCompleted Race 1 3 01:00", "wait 5");
        Assert.Equal(1, PlayerPrefs.GetInt("GOcounter"));
        Assert.False(Play.Shown("LevelCompletePanel"));
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCash"));

        Play.Race(5);
        Play.Do("call GameManager LevelCompleted Race 1 3 01:00", "call GameManager GameOver");
        Assert.False(Play.Shown("GameOverPanel"));
    }

    [Fact]
    public void WinningShowsTheMedalUnlocksTheNextLevelAndPaysOnce()
    {
        Play.Race(2, ("CurrentLevel", 2), ("TotalCash", 100));
        // Completing twice must not pay twice. Rank 2 shows silver and a 2000 rank bonus at once,
        // and the panel and level 3's unlock follow a second later. After 3.2 s more, cash is 100
        // plus a level bonus of 400 or 500 plus 2000, and TotalText shows what was earned.
        Play.Do("wait 75.4");
        Play.Do("call GameManager LevelCompleted Race 2 3 01:20", "call GameManager LevelCompleted Race 2 3 01:20");
        Assert.True(Play.Obj("SilverImage").activeSelf);
        Assert.Equal("RANK", Play.Text("InfoTitleText1"));
        Assert.Equal("2", Play.Text("infoText1"));
        Assert.Equal("01:20", Play.Text("infoText3"));
        Assert.Equal("2000", Play.Text("TotalText"));
        Assert.False(Play.Shown("LevelCompletePanel"));
        Play.Do("wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("3"));
        Assert.True(Play.Shown("LevelCompletePanel"));
        Assert.Equal(100, PlayerPrefs.GetInt("TotalCash"));
        Play.Do("wait 3.2");
        Assert.Contains(PlayerPrefs.GetInt("TotalCash"), new[] { 100 + 400 + 2000, 100 + 500 + 2000 });
        Assert.Equal((PlayerPrefs.GetInt("TotalCash") - 100).ToString(), Play.Text("TotalText"));
        Assert.True(Play.Shown("btnNext"));

        Play.Race(2);
        // Given x for the time, the level shows its own clock, and the 75.4 s waited reads 01:15.
        Play.Do("wait 75.4", "call GameManager LevelCompleted Elimination 1 3 x");
        Assert.Equal("01:15", Play.Text("infoText3"));
        Assert.True(Play.Obj("GoldImage").activeSelf);
    }

    [Theory]
    [InlineData(6, "TrackAttack", "3", 1000, 1500, 1800)]
    [InlineData(11, "Collecter", "1", 3000, 3300, 3850)]
    public void LevelBonusFollowsTheBandAndRankBonusTheMode(int level, string mode, string rank, int rankBonus, int low, int high)
    {
        // Cash starts at 0, so after the payout it must be one of the level's two bonuses plus the
        // mode's rank bonus. For level 6 that is 1500 or 1800 plus 1000, and bronze is expected
        // only in this rank 3 row.
        Play.Race(level, ("CurrentLevel", level));
        Play.Do("call GameManager LevelCompleted " + mode + " " + rank + " 2 01:00", "wait 4.3");
        Assert.Contains(PlayerPrefs.GetInt("TotalCash"), new[] { low + rankBonus, high + rankBonus });
        Assert.Equal(mode == "TrackAttack", Play.Obj("BronzeImage").activeSelf);
    }

    [Theory]
    [InlineData("3", 40, "GoldImage", "3000", "1")]
    [InlineData("3", 0, null, "0", "0")]
    [InlineData("7", 56, "SilverImage", "2000", "2")]
    [InlineData("11", 61, "BronzeImage", "1000", "3")]
    [InlineData("15", 67, "SilverImage", "2000", "2")]
    [InlineData("2", 30, null, "0", "0")]
    public void TimeKillerMedalsFollowEachScenesThresholds(string scene, int finalTime, string medal, string bonus, string star)
    {
        // FinalTime is saved per row, and the medal, bonus and stars depend on it and on the
        // scene, while 12 is shown as 00:12. A row with a null medal expects all three images off,
        // since no image name equals null.
        Play.Race(int.Parse(scene), ("FinalTime", finalTime));
        Play.Do("call GameManager LevelCompleted TimeKiller 12 1 40");
        Assert.Equal(bonus, Play.Text("TotalText"));
        Assert.Equal(star, Play.Text("infoText2"));
        Assert.Equal("00:12", Play.Text("infoText1"));
        foreach (string image in new[] { "GoldImage", "SilverImage", "BronzeImage" })
            Assert.Equal(image == medal, Play.Obj(image).activeSelf);
    }

    [Fact]
    public void NoNextAfterLevel16()
    {
        // Level 16 still completes and shows its panel, but offers no next level.
        Play.Race(16, ("CurrentLevel", 16));
        Play.Do("call GameManager LevelCompleted Race 1 3 01:00", "wait 4.3");
        Assert.True(Play.Shown("LevelCompletePanel"));
        Assert.False(Play.Obj("btnNext").activeSelf);
    }

    [Fact]
    public void RestartHomeAndNextLeaveTheRace()
    {
        Play.Race(3, ("CurrentLevel", 3));
        Play.Do("wait 7");
        Assert.True(PositionManager.startGame);
        // Restart reloads the same scene, stores -1 in RestartCounter and clears startGame. Next
        // loads level 4 and saves it as CurrentLevel. Home clears FinishHunt and shows an
        // interstitial.
        Play.Do("call GameManager btnRestart");
        Assert.Equal("3", Application.loadedLevelName);
        Assert.Equal(-1, PlayerPrefs.GetInt("RestartCounter"));
        Assert.False(PositionManager.startGame);

        Play.Do("call GameManager btnNext");
        Assert.Equal("4", Application.loadedLevelName);
        Assert.Equal(4, PlayerPrefs.GetInt("CurrentLevel"));

        PositionManager.FinishHunt = true;
        Play.Do("call GameManager btnHome");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.False(PositionManager.FinishHunt);
        Assert.Contains(AdsManager.AdType.INTERSTATIAL, AdsManager.Instance.Shown);
    }
}
