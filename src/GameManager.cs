/*
 * Runs the in-race UI and end-of-level flow for a racing scene. It pauses and resumes play through
 * Time.timeScale, saves sound, music and control choices in PlayerPrefs, and loads the same, next
 * or menu scene. Start can freeze time behind the rating panel and a typed intro notification,
 * which the LikeUs buttons and btnContinue release. GameOver and LevelCompleted exclude each other
 * through _GameOver and _LevelCompleted; either one hides the race UI, disables AI cars and fixes
 * the camera. LevelCompleted works out the bonus, and the LevelComplete coroutine later unlocks
 * the next level and pays the cash once. Update applies the saved control scheme every frame and
 * keeps a running clock in FinishTotalTime until the level ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so other scripts reach whichever GameManager woke last in the scene.
    /// </summary>
    public static GameManager instance;
    public Text LevelNoText;

    public GameObject PausePanel;
    public GameObject LevelCompletePanel;
    public GameObject GameOverPanel;
    public GameObject LoadingPanel;
    public GameObject NotificationPanel;
    public GameObject LikeUsPanel;
    public Text NotificationText;
    /// <summary>
    /// Full intro text that ShowText types out; btnContinue copies it whole into the panel to skip
    /// the typing.
    /// </summary>
    string Instruction;
    /// <summary>
    /// True while the intro is still being typed. ShowText stops adding characters once it is
    /// false, and btnContinue reads it to choose between skipping the typing and closing the panel.
    /// </summary>
    bool FinishText;

    /// <summary>
    /// When set, Start freezes time and opens the notification panel with the typed intro text.
    /// </summary>
    public bool _ShowNotificationOnStart;
    string DisplayText;

    public GameObject RCCCamera;
    public GameObject SoundButton;
    public GameObject MusicButton;

    public GameObject ButtonArrows;
    public GameObject ButtonTilt;
    public GameObject ButtonSteering;

    public Text infoText1;
    public Text infoText2;
    public Text infoText3;
    public Text TotalText;

    public Text InfoTitleText1;
    public Text InfoTitleText2;
    public Text InfoTitleText3;
    public Text TotalTitleText;

    /// <summary>
    /// levelBonus comes from the level number and a random multiplier, otherBonus from the placing,
    /// and totalBonus is their sum, which AddBonus pays into TotalCash.
    /// </summary>
    float levelBonus;
    float otherBonus;
    float totalBonus;

    public GameObject UICanvas1;
    public GameObject UICanvas2;
    public GameObject PowerUps;
    public GameObject MyMiniMap;

    public GameObject GotoStorePanel;

    public GameObject SpeedEffect;

    public AudioClip ClickSound;
    public AudioClip RaceMusic;

    /// <summary>
    /// Start replaces any inspector value with this object's own AudioSource; it is used only for
    /// click sounds.
    /// </summary>
    public AudioSource AS;

    public GameObject NewLapText;
    public RuntimeAnimatorController NewLapAnim;

    /// <summary>
    /// Seconds of scaled game time since the scene started, added up in Update until _gameend is
    /// set.
    /// </summary>
    float totaltime;

    public GameObject GoldImage;
    public GameObject BronzeImage;
    public GameObject SilverImage;

    public GameObject WronWayText;

    /// <summary>
    /// Set by CheckgameoverCounter on its counting path, so later calls in the same scene add
    /// nothing to GOcounter.
    /// </summary>
    bool _GO;
    /// <summary>
    /// Set by LevelCompleted and checked in GameOver, so a finished race cannot also end in game
    /// over.
    /// </summary>
    bool _LevelCompleted;
    /// <summary>
    /// Set by GameOver and checked in LevelCompleted, the reverse guard of _LevelCompleted.
    /// </summary>
    bool _GameOver;
    /// <summary>
    /// Stops the clock in Update once the level completes, which freezes FinishTotalTime for the
    /// result panel.
    /// </summary>
    bool _gameend;


    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    void Start()
    {

        // AudioListener.volume and Time.timeScale are global and carry over between scenes;
        // btnHome leaves the volume at zero, so both are reset here.
        AudioListener.volume = 1.0f;
        Time.timeScale = 1;

        // The rating panel appears unless 'ShowAgain' is "No", and only while RestartCounter is
        // zero or below. Time stays stopped until one of the LikeUs buttons closes it.
        if (PlayerPrefs.GetString("ShowAgain") != "No" && PlayerPrefs.GetInt("RestartCounter") <= 0)
        {
            LikeUsPanel.SetActive(true);
            Time.timeScale = 0;
        }

        // CurrentLevel is the value btnNext raised before it loaded this scene.
        LevelNoText.text = "Level " + PlayerPrefs.GetInt("CurrentLevel");

        if (_ShowNotificationOnStart)
        {
            DisplayText = "My name is barry allen and I am the fastest man alive. For the world I am an ordinary scientist but with the help of my friends at Star Labs, I fight crime and find other meta humans like me. I am The Flash.";

            // Gameplay freezes, but ShowText waits with WaitForSecondsRealtime, so the text still
            // types while timeScale is 0.
            Time.timeScale = 0;
            NotificationPanel.SetActive(true);

            FinishText = true;

            NotificationText = NotificationText.GetComponent<Text>();
            Instruction = string.Empty;
            Instruction = DisplayText;
            // Cleared so that ShowText builds the text up from nothing.
            NotificationText.text = string.Empty;
            StartCoroutine(ShowText());
        }

        AS = GetComponent<AudioSource>();
        // Swaps the race music into the shared source on the object tagged "MusicManager" and
        // starts it.
        GameObject.FindGameObjectWithTag("MusicManager").GetComponent<AudioSource>().clip = RaceMusic;
        GameObject.FindGameObjectWithTag("MusicManager").GetComponent<AudioSource>().Play();

        // Only the button icon is set from the saved 'MusicMute' value; the music source's own
        // mute flag is not changed here.
        if (PlayerPrefs.GetString("MusicMute") == null)
        {
            MusicButton.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = true;
        }
        else if (PlayerPrefs.GetString("MusicMute") == "Mute")
        {
            MusicButton.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = false;
        }
    }



    /// <summary>
    /// Adds one character of Instruction every 0.05 real seconds, so 200 characters take about ten
    /// seconds. Once FinishText turns false, the remaining loop passes neither add nor wait, so the
    /// coroutine ends within the same frame.
    /// </summary>
    IEnumerator ShowText()
    {

        foreach (char c in Instruction)
        {

            if (FinishText)
            {
                NotificationText.text += c;
                yield return new WaitForSecondsRealtime(0.05f);
            }
        }
        // With typing over, the next btnContinue closes the panel instead of skipping.
        FinishText = false;
    }


    public void btnSound()
    {

        // Switches 'SoundMute' between empty and "Mute" and shows the icon only when unmuted. The
        // click below plays in both cases.
        if (PlayerPrefs.GetString("SoundMute") == string.Empty)
        {
            PlayerPrefs.SetString("SoundMute", "Mute");
            SoundButton.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = false;
        }
        else if (PlayerPrefs.GetString("SoundMute") == "Mute")
        {
            PlayerPrefs.SetString("SoundMute", string.Empty);
            SoundButton.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = true;
        }

        AS.clip = ClickSound;
        AS.Play();

    }

    public void btnMusic()
    {

        GameObject music = GameObject.FindGameObjectWithTag("MusicManager");
        // Switches the mute flag of the shared music source, matches the icon to it and saves the
        // choice under 'MusicMute'.
        if (music.GetComponent<AudioSource>().mute == false)
        {
            music.GetComponent<AudioSource>().mute = true;
            MusicButton.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = false;
            PlayerPrefs.SetString("MusicMute", "Mute");

        }
        else if (music.GetComponent<AudioSource>().mute == true)
        {
            music.GetComponent<AudioSource>().mute = false;
            MusicButton.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = true;
            PlayerPrefs.SetString("MusicMute", null);

        }


        AS.clip = ClickSound;
        AS.Play();
    }

    public void btnControlArrow()
    {

        // The values in 'Control' are 0 for arrows, 1 for tilt and 2 for steering wheel. Update
        // reads the key every frame, so the new scheme applies from the next frame.
        PlayerPrefs.SetInt("Control", 0);

        AS.clip = ClickSound;
        AS.Play();

    }

    public void btnControlTilt()
    {

        PlayerPrefs.SetInt("Control", 1);

        AS.clip = ClickSound;
        AS.Play();
    }

    public void btnControlSteering()
    {

        PlayerPrefs.SetInt("Control", 2);

        AS.clip = ClickSound;
        AS.Play();
    }

    public void btnBoost()
    {
        // Boosting starts only when PlayerController.BoostTime is above 0.5. The flag is static,
        // and both GameOver and LevelCompleted clear it.
        if (PlayerController.BoostTime > 0.5f)
        {
            PlayerController._boosting = true;
        }
    }

    public void btnContinue()
    {
        // A tap while typing shows the whole text and ends the typing. The next tap, or the first
        // one after typing ends, resumes time and closes the panel.
        if (!FinishText)
        {
            Time.timeScale = 1;
            NotificationPanel.SetActive(false);
        }
        else
        {
            NotificationText.text = Instruction;
            FinishText = false;
        }
    }

    /// <summary>
    /// The rating panel's buttons. Each closes it and resumes, unless the intro notification still
    /// holds the game; "No" also saves "ShowAgain" so the panel stays away after.
    /// </summary>
    public void btnLikeUsLater()
    {
        LikeUsPanel.SetActive(false);
        // While the intro is open, the later btnContinue is what restarts time.
        if (!NotificationPanel.active)
        {
            Time.timeScale = 1;
        }
        AS.clip = ClickSound;
        AS.Play();
    }

    public void btnLikeUsNo()
    {
        PlayerPrefs.SetString("ShowAgain", "No");
        btnLikeUsLater();
    }

    public void btnPause_Resume()
    {

        // Toggles only on the exact scales 1 and 0; at any other scale only the click plays.
        if (Time.timeScale == 1)
        {
            Time.timeScale = 0;
            PausePanel.SetActive(true);

        }
        else if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
            PausePanel.SetActive(false);

        }
        AS.clip = ClickSound;
        AS.Play();
    }

    void Result(bool result)
    {

    }

    public void btnRestart()
    {
        AS.clip = ClickSound;
        AS.Play();
        // The PositionManager flags are static and survive a scene reload, so they are cleared
        // before the reload.
        PositionManager.FinishHunt = false;
        PositionManager.startGame = false;
        // Each restart lowers RestartCounter by one. Start shows the rating panel only while this
        // counter is zero or below.
        PlayerPrefs.SetInt("RestartCounter", (PlayerPrefs.GetInt("RestartCounter")) - 1);
        StartCoroutine(LoadLevel(Application.loadedLevelName));
    }

    public void btnHome()
    {
        AS.clip = ClickSound;
        AS.Play();
        // Unless 'ShowAds' is 2, an available interstitial is shown, or else an available rewarded
        // video. With neither available, the scene changes without an ad.
        if (PlayerPrefs.GetInt("ShowAds") != 2 && Singleton<AdsManager>.Instance.IsAdAvailable(AdsManager.AdType.INTERSTATIAL))
        {
            Singleton<AdsManager>.Instance.ShowAd(AdsManager.AdType.INTERSTATIAL, Result);
        }
        else if (PlayerPrefs.GetInt("ShowAds") != 2 && Singleton<AdsManager>.Instance.IsAdAvailable(AdsManager.AdType.REWARDED_VIDEO))
        {
            Singleton<AdsManager>.Instance.ShowAd(AdsManager.AdType.REWARDED_VIDEO, Result);
        }
        else if (PlayerPrefs.GetInt("ShowAds") != 2 && Singleton<AdsManager>.Instance.IsAdAvailable(AdsManager.AdType.INTERSTATIAL))
        {
            Singleton<AdsManager>.Instance.ShowAd(AdsManager.AdType.INTERSTATIAL, Result);
        }

        // The listener stays muted until a race scene's Start sets the volume back to 1.
        AudioListener.volume = 0.0f;
        LoadingPanel.SetActive(true);
        PositionManager.FinishHunt = false;
        PositionManager.startGame = false;
        Time.timeScale = 1;
        // Unlike the restart and next buttons, this loads synchronously.
        Application.LoadLevel("MainMenu");
    }

    public void btnNext()
    {
        AS.clip = ClickSound;
        AS.Play();
        PositionManager.FinishHunt = false;
        PositionManager.startGame = false;
        Time.timeScale = 1;
        // Scenes are named by level number. With CurrentLevel 3, the value 4 is saved and scene
        // "4" is loaded.
        int levelnext = PlayerPrefs.GetInt("CurrentLevel") + 1;
        PlayerPrefs.SetInt("CurrentLevel", levelnext);

        StartCoroutine(LoadLevel(levelnext.ToString()));
    }

    /// <summary>
    /// Shows the loading panel and yields on the asynchronous load until the named scene has
    /// loaded.
    /// </summary>
    IEnumerator LoadLevel(string levelname)
    {
        Time.timeScale = 1;
        LoadingPanel.SetActive(true);
        yield return Application.LoadLevelAsync(levelname);

    }

    public void GameOver()
    {
        // Skipped once the level is completed. Otherwise it hides the HUD, disables the
        // checkpoints and every AI car's controller, adds an AI controller to the player car if it
        // has none, fixes the camera and shows the game-over panel.
        if (!_LevelCompleted)

        {

            _GameOver = true;
            PlayerController._boosting = false;
            // The minimap is scaled to zero rather than deactivated.
            MyMiniMap.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            UICanvas1.SetActive(false);
            UICanvas2.GetComponent<Canvas>().enabled = false;

            PowerUps.SetActive(false);
            // GameObject.Find finds only active objects, so once the checkpoints are deactivated,
            // a later end call finds nothing and skips this.
            if (GameObject.Find("CheckPoints"))
            {
                GameObject.Find("CheckPoints").SetActive(false);
            }
            GameObject[] AICars = GameObject.FindGameObjectsWithTag("AICar");
            foreach (GameObject AIC in AICars)
            {

                AIC.GetComponent<RCC_AICarController>().enabled = false;

            }

            // Gives the player car the same RCC_AICarController type that was just disabled on the
            // AI cars, adding it only when the car lacks one.
            if (!GameObject.FindGameObjectWithTag("Player").GetComponent<RCC_AICarController>())
            {
                GameObject.FindGameObjectWithTag("Player").AddComponent<RCC_AICarController>();
            }

            RCCCamera.GetComponent<RCC_Camera>().cameraMode = RCC_Camera.CameraMode.FIXED;
            GameOverPanel.SetActive(true);
            PositionManager.startGame = false;
            // The store check runs after the game-over panel is shown, because it may swap that
            // panel for the store panel.
            CheckgameoverCounter();
        }
    }

    void CheckgameoverCounter()
    {
        // The scene name must parse as an integer, or int.Parse throws. Levels 1 to 3 never count.
        int level = int.Parse(Application.loadedLevelName);
        if (level > 3 && !_GO)
        {
            // For levels 4 to 7, 8 to 11 and 12 to 16, nothing is counted when the current car is
            // that tier's car (2, 3 or 4). Nothing is counted either when it is the car before it
            // and the tier's car is unlocked. Levels above 16 always count.
            if (level >= 4 && level <= 7)
            {
                if (PlayerPrefs.GetInt("CurrentCar") == 2)
                {
                    return;
                }
                else if (PlayerPrefs.GetInt("CurrentCar") == 1 && PlayerPrefs.GetString("Car2Unlocked") == "True")
                {
                    return;
                }

            }

            else if (level >= 8 && level <= 11)
            {
                if (PlayerPrefs.GetInt("CurrentCar") == 3)
                {
                    return;
                }
                else if (PlayerPrefs.GetInt("CurrentCar") == 2 && PlayerPrefs.GetString("Car3Unlocked") == "True")
                {
                    return;
                }
            }

            else if (level >= 12 && level <= 16)
            {
                if (PlayerPrefs.GetInt("CurrentCar") == 4)
                {
                    return;
                }
                else if (PlayerPrefs.GetInt("CurrentCar") == 3 && PlayerPrefs.GetString("Car4Unlocked") == "True")
                {
                    return;
                }
            }

            // For example, at level 5 with car 1 and car 2 locked, the first counted game over
            // sets GOcounter to 1. The next one, after a restart, reaches 2, shows the store panel
            // and resets the counter to 0.
            PlayerPrefs.SetInt("GOcounter", (PlayerPrefs.GetInt("GOcounter") + 1));

            if (PlayerPrefs.GetInt("GOcounter") >= 2)
            {
                GotoStorePanel.SetActive(true);
                GameOverPanel.SetActive(false);

                PlayerPrefs.SetInt("GOcounter", 0);
            }

            _GO = true;
        }

    }

    public void btnGotoStore()
    {
        // Goes straight to the car selection scene without changing the time scale.
        Application.LoadLevel("CarSelection");
    }

    public void LevelCompleted(string LevelType, string Rank, string Lap, string TTime)
    {
        // Skipped after a game over. It does the same teardown as GameOver, starts the delayed
        // LevelComplete coroutine, then fills the result panel from the string arguments.
        if (!_GameOver)
        {
            PlayerController._boosting = false;

            _LevelCompleted = true;
            _gameend = true;
            MyMiniMap.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

            if (GameObject.Find("CheckPoints"))
            {
                GameObject.Find("CheckPoints").SetActive(false);
            }

            PowerUps.SetActive(false);
            UICanvas1.SetActive(false);
            UICanvas2.GetComponent<Canvas>().enabled = false;

            GameObject[] AICars = GameObject.FindGameObjectsWithTag("AICar");
            foreach (GameObject AIC in AICars)
            {

                AIC.GetComponent<RCC_AICarController>().enabled = false;

            }
            if (!GameObject.FindGameObjectWithTag("Player").GetComponent<RCC_AICarController>())
            {
                GameObject.FindGameObjectWithTag("Player").AddComponent<RCC_AICarController>();
            }
            RCCCamera.GetComponent<RCC_Camera>().cameraMode = RCC_Camera.CameraMode.FIXED;

            StartCoroutine(LevelComplete());


            // Random.Range with integers excludes its upper bound, so levels 1 to 5 give 4 or 5.
            // For example, level 3 with a multiplier of 5 gives 5*50*3 = 750. Levels outside 1 to
            // 16 leave levelBonus as it was, which is 0 on first use.
            int multi = 0;
            if (PlayerPrefs.GetInt("CurrentLevel") >= 1 && PlayerPrefs.GetInt("CurrentLevel") <= 5)
            {
                multi = UnityEngine.Random.Range(4, 6);
                levelBonus = (multi * 50) * PlayerPrefs.GetInt("CurrentLevel");
            }
            else if (PlayerPrefs.GetInt("CurrentLevel") >= 6 && PlayerPrefs.GetInt("CurrentLevel") <= 10)
            {
                multi = UnityEngine.Random.Range(5, 7);
                levelBonus = (multi * 50) * PlayerPrefs.GetInt("CurrentLevel");
            }
            else if (PlayerPrefs.GetInt("CurrentLevel") >= 11 && PlayerPrefs.GetInt("CurrentLevel") <= 16)
            {
                multi = UnityEngine.Random.Range(6, 8);
                levelBonus = (multi * 50) * PlayerPrefs.GetInt("CurrentLevel");
            }



            if (LevelType == "Race")
            {
                // Ranks "1", "2" and "3" give 3000, 2000 and 1000 with a gold, silver or bronze
                // image. Any other rank leaves otherBonus unchanged and shows no medal.
                if (Rank == "1")
                {
                    otherBonus = 3000;
                    GoldImage.SetActive(true);
                }
                else if (Rank == "2")
                {
                    otherBonus = 2000;
                    SilverImage.SetActive(true);
                }
                else if (Rank == "3")
                {
                    otherBonus = 1000;
                    BronzeImage.SetActive(true);
                }
                InfoTitleText1.text = "RANK";
                InfoTitleText2.text = "LAP";

                infoText1.text = Rank;
                infoText2.text = Lap;
                infoText3.text = TTime;
                TotalText.text = otherBonus.ToString();
            }
            else if (LevelType == "Elimination")
            {
                if (Rank == "1")
                {
                    otherBonus = 3000;
                    GoldImage.SetActive(true);
                }
                else if (Rank == "2")
                {
                    otherBonus = 2000;
                    SilverImage.SetActive(true);
                }
                else if (Rank == "3")
                {
                    otherBonus = 1000;
                    BronzeImage.SetActive(true);
                }
                InfoTitleText1.text = "RANK";
                InfoTitleText2.text = "LAP";

                infoText1.text = Rank;
                infoText2.text = Lap;
                // Elimination shows this manager's own clock, frozen when _gameend was set above,
                // in place of the TTime argument.
                infoText3.text = FinishTotalTime;
                TotalText.text = otherBonus.ToString();
            }

            else if (LevelType == "TimeKiller")
            {
                // The medal comes from the saved 'FinalTime' against limits set for each scene:
                // scene "3" gives gold for 1 to 40, silver for 41 to 45 and bronze above 45. For
                // example, 43 gives silver, 2000 and star 2. A value of 0 or below gives no medal,
                // and star stays 0.
                int star = 0;
                if (Application.loadedLevelName == "3")
                {
                    if (PlayerPrefs.GetInt("FinalTime") <= 40 && PlayerPrefs.GetInt("FinalTime") > 0)
                    {
                        otherBonus = 3000;
                        star = 1;

                        GoldImage.SetActive(true);
                    }
                    else if (PlayerPrefs.GetInt("FinalTime") > 40 && PlayerPrefs.GetInt("FinalTime") <= 45)
                    {
                        otherBonus = 2000;
                        star = 2;

                        SilverImage.SetActive(true);
                    }
                    else if (PlayerPrefs.GetInt("FinalTime") > 45)
                    {
                        otherBonus = 1000;
                        star = 3;

                        BronzeImage.SetActive(true);
                    }

                }
                else if (Application.loadedLevelName == "7")
                {
                    // Scene "7" uses 54 and 58 as its limits.
                    if (PlayerPrefs.GetInt("FinalTime") <= 54 && PlayerPrefs.GetInt("FinalTime") > 0)
                    {
                        otherBonus = 3000;
                        star = 1;

                        GoldImage.SetActive(true);
                    }
                    else if (PlayerPrefs.GetInt("FinalTime") > 54 && PlayerPrefs.GetInt("FinalTime") <= 58)
                    {
                        otherBonus = 2000;
                        star = 2;

                        SilverImage.SetActive(true);
                    }
                    else if (PlayerPrefs.GetInt("FinalTime") > 58)
                    {
                        otherBonus = 1000;
                        star = 3;

                        BronzeImage.SetActive(true);
                    }
                }
                else if (Application.loadedLevelName == "11")
                {
                    // Scene "11" uses 58 and 60 as its limits.
                    if (PlayerPrefs.GetInt("FinalTime") <= 58 && PlayerPrefs.GetInt("FinalTime") > 0)
                    {
                        otherBonus = 3000;
                        star = 1;

                        GoldImage.SetActive(true);
                    }
                    else if (PlayerPrefs.GetInt("FinalTime") > 58 && PlayerPrefs.GetInt("FinalTime") <= 60)
                    {
                        otherBonus = 2000;
                        star = 2;

                        SilverImage.SetActive(true);
                    }
                    else if (PlayerPrefs.GetInt("FinalTime") > 60)
                    {
                        otherBonus = 1000;
                        star = 3;

                        BronzeImage.SetActive(true);
                    }
                }
                else if (Application.loadedLevelName == "15")
                {
                    // Scene "15" uses 66 and 68 as its limits. Any other scene name leaves star at
                    // 0 and otherBonus unchanged.
                    if (PlayerPrefs.GetInt("FinalTime") <= 66 && PlayerPrefs.GetInt("FinalTime") > 0)
                    {
                        otherBonus = 3000;
                        star = 1;

                        GoldImage.SetActive(true);
                    }
                    else if (PlayerPrefs.GetInt("FinalTime") > 66 && PlayerPrefs.GetInt("FinalTime") <= 68)
                    {
                        otherBonus = 2000;
                        star = 2;

                        SilverImage.SetActive(true);
                    }
                    else if (PlayerPrefs.GetInt("FinalTime") > 68)
                    {
                        otherBonus = 1000;
                        star = 3;

                        BronzeImage.SetActive(true);
                    }
                }
                InfoTitleText1.text = "FASTEST LAP";
                InfoTitleText2.text = "RANK";


                // In this mode the Rank argument is shown as the fastest lap, and star 1, 2 or 3
                // goes under the RANK title.
                infoText1.text = "00:" + Rank;
                infoText2.text = star.ToString();
                infoText3.text = "00:" + TTime;
                TotalText.text = otherBonus.ToString();

            }


            else if (LevelType == "TrackAttack")
            {

                if (Rank == "1")
                {
                    otherBonus = 3000;
                    GoldImage.SetActive(true);
                }
                else if (Rank == "2")
                {
                    otherBonus = 2000;
                    SilverImage.SetActive(true);
                }
                else if (Rank == "3")
                {
                    otherBonus = 1000;
                    BronzeImage.SetActive(true);
                }
                InfoTitleText1.text = "RANK";
                InfoTitleText2.text = "LAPS";
                infoText1.text = Rank;
                infoText2.text = Lap;
                // Like Elimination, this uses the internal clock rather than TTime.
                infoText3.text = FinishTotalTime;
                TotalText.text = otherBonus.ToString();

            }

            else if (LevelType == "Collecter")
            {

                // Bonuses only, with no medal image; the Lap argument fills the "GREEN CARDS"
                // value.
                if (Rank == "1")
                {
                    otherBonus = 3000;
                }
                else if (Rank == "2")
                {
                    otherBonus = 2000;
                }
                else if (Rank == "3")
                {
                    otherBonus = 1000;
                }
                InfoTitleText1.text = "RANK";
                InfoTitleText2.text = "GREEN CARDS";

                infoText1.text = Rank;
                infoText2.text = Lap;
                infoText3.text = TTime;
                TotalText.text = otherBonus.ToString();
            }


            // LevelComplete works out this sum again before paying, and shows it after its delay.
            totalBonus = levelBonus + otherBonus;

        }
    }

    IEnumerator LevelComplete()
    {


        // WaitForSeconds uses scaled time, so the coroutine stalls while timeScale is 0.
        yield return new WaitForSeconds(1.0f);

        int LevelID = PlayerPrefs.GetInt("CurrentLevel") + 1;
        // Unlocks the next level by storing 1 under its number. Completing level 4 writes key "5".
        PlayerPrefs.SetInt(LevelID.ToString(), 1);

        LevelCompletePanel.SetActive(true);
        PositionManager.startGame = false;
        yield return new WaitForSeconds(3.2f);


        // Until this point TotalText showed only otherBonus; it now shows the full sum.
        totalBonus = otherBonus + levelBonus;
        TotalText.text = totalBonus.ToString();
        AddBonus();

        // Scene "16" hides the Next button. GameObject.Find needs "btnNext" to be active under the
        // panel just shown.
        if (Application.loadedLevelName == "16")
        {
            GameObject.Find("btnNext").SetActive(false);
        }

    }
    /// <summary>
    /// Makes AddBonus pay only once per scene load.
    /// </summary>
    bool bonusFlag;

    void AddBonus()
    {

        if (!bonusFlag)
        {
            // For example, TotalCash 10000 plus a total of 3750 saves 13750. The float total is
            // cut to an int.
            PlayerPrefs.SetInt("TotalCash", PlayerPrefs.GetInt("TotalCash") + (int)totalBonus);
            bonusFlag = true;
        }
    }

    /// <summary>
    /// Elapsed time as mm:ss, refreshed by Update until the level ends and read by the Elimination
    /// and TrackAttack results.
    /// </summary>
    string FinishTotalTime;

    // Update is called once per frame
    void Update()
    {
        // Escape pauses and resumes only while neither end panel, the intro nor the rating panel
        // is open, so it cannot restart time behind them.
        if (Input.GetKeyDown(KeyCode.Escape) && !LevelCompletePanel.active && !GameOverPanel.active && !NotificationPanel.active && !LikeUsPanel.active)
        {

            btnPause_Resume();


        }

        // The chosen scheme is applied to the icons and the global RCC_Settings every frame.
        // Values other than 0 to 2 leave both as they were.
        if (PlayerPrefs.GetInt("Control") == 0)
        {
            ButtonArrows.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = true;
            ButtonTilt.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = false;
            ButtonSteering.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = false;

            // With both steering flags off, the arrow buttons steer.
            RCC_Settings.instance.useAccelerometerForSteering = false;
            RCC_Settings.instance.useSteeringWheelForSteering = false;
        }

        else if (PlayerPrefs.GetInt("Control") == 1)
        {
            ButtonArrows.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = false;
            ButtonTilt.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = true;
            ButtonSteering.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = false;


            RCC_Settings.instance.useAccelerometerForSteering = true;
            RCC_Settings.instance.useSteeringWheelForSteering = false;
        }

        else if (PlayerPrefs.GetInt("Control") == 2)
        {
            ButtonArrows.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = false;
            ButtonTilt.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = false;
            ButtonSteering.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = true;

            RCC_Settings.instance.useAccelerometerForSteering = false;
            RCC_Settings.instance.useSteeringWheelForSteering = true;
        }
        // Time.deltaTime is scaled, so pauses and panels that set timeScale to 0 do not advance
        // the clock.
        if (!_gameend)
        {
            totaltime += Time.deltaTime;


            // For example, 125.7 seconds gives minute 2 and seconds 5, shown as "02:05". From 100
            // minutes on, the minutes take three digits.
            int minute = Mathf.FloorToInt(totaltime / 60F);
            int seconds = Mathf.FloorToInt(totaltime - minute * 60);
            FinishTotalTime = string.Format("{0:00}:{1:00}", minute, seconds);
        }
    }
}
