/*
 * Drives a car-selection screen: it spawns one car prefab at a time, shows its stat bars, and
 * shows Buy or Play depending on saved unlock flags and cash in PlayerPrefs. btnNext and btnPre
 * change CarIndex and start the ChangeCar coroutine. ChangeCar sends the old car driving off,
 * spawns the new one, calls Info to refresh the UI, and finally clears the animator controller.
 * That null controller is the shared flag that lets the next button press through. btnBuy deducts
 * TotalCash and writes a CarNUnlocked flag, btnPlay saves the chosen car and loads the level, and
 * the cash panels offer a rewarded ad for extra cash.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Stores;

public class CarSelectionPanel : MonoBehaviour
{
    /// <summary>
    /// The car instance on display; ChangeCar replaces it, and the buttons read its Rigidbody
    /// before allowing a switch.
    /// </summary>
    GameObject Car;
    /// <summary>
    /// Prefabs indexed by CarIndex; ChangeCar instantiates Cars[CarIndex], so the array needs an
    /// entry for every index the buttons can reach.
    /// </summary>
    public GameObject[] Cars;
    public GameObject LoadingPanel;
    /// <summary>
    /// Spawn point whose position and rotation each new car copies.
    /// </summary>
    public GameObject GeneratePosition;

    /// <summary>
    /// Stat bars set by Info as Image.fillAmount values between 0 and 1, one set per car index.
    /// </summary>
    public Image FillerSpeed;
    public Image FillerBrake;
    public Image FillerHandel;





    public GameObject MainCamera;
    /// <summary>
    /// Holds the camera pose captured in Start; the buttons copy it back to MainCamera after
    /// clearing the orbit target.
    /// </summary>
    public Transform MainCameraTransform;

    public Text InfoText;

    public GameObject BuyButton;
    public GameObject PlayButton;
    public GameObject NextButton;
    public GameObject PreButton;
    public GameObject NoadsPanel;

    public Text TotalCashText;
    public GameObject FreeCashPanel;

    public AudioClip ClickSound;
    AudioSource AS;
    public AudioClip RideSOund;
    public GameObject ConfirmatiopnPanel;

    /// <summary>
    /// CarAnimStart plays on the first spawn and CarInfoChange on button-driven switches; ChangeCar
    /// sets the controller back to null, and the buttons only respond while it is null.
    /// </summary>
    public RuntimeAnimatorController CarAnimStart;
    public RuntimeAnimatorController CarInfoChange;
    public Animator CarAnimator;
    /// <summary>
    /// Index of the shown car; it indexes Cars and picks the branch in Info and btnBuy.
    /// </summary>
    int CarIndex;
    public Text txtDet;


    public Text AdTitleText;
    public Text ADDescText;

    void Start()
    {
        // StartLevel sets the global listener volume to 0 before loading, so entering this scene
        // restores it to full.
        AudioListener.volume = 1f;

        // While this controller is assigned, btnNext and btnPre do nothing; ChangeCar clears it
        // about 3.1 seconds later.
        CarAnimator.runtimeAnimatorController = CarAnimStart;

        AS = GetComponent<AudioSource>();

        // For first time player we will start from 0 index.
        // For already played and completed levels player will start from the much he has played saved in player Prefs.
        if (PlayerPrefs.GetInt("CurrentCar") == 0)
        {
            CarIndex = 0;
        }
        else
        {
            // CurrentCar is stored as index plus one by btnPlay, so a saved 3 resumes at CarIndex
            // 2.
            CarIndex = PlayerPrefs.GetInt("CurrentCar") - 1;
        }

        // We will save position and rotation of Main Camera.
        MainCameraTransform.position = MainCamera.transform.position;
        MainCameraTransform.rotation = MainCamera.transform.rotation;

        // Only index 0 gets its bars and buttons set right away; other indices keep their
        // inspector state until Info runs about 1.6 seconds into ChangeCar.
        if (CarIndex == 0)
        {


            PreButton.SetActive(false);
            NextButton.SetActive(true);

            FillerSpeed.fillAmount = 0.5f;
            FillerBrake.fillAmount = 0.6f;
            FillerHandel.fillAmount = 0.4f;


            InfoText.text = string.Empty;
            BuyButton.SetActive(false);
            PlayButton.SetActive(true);
        }







        // switchedByButton is still 0 here, so the first spawn plays CarAnimStart rather than
        // CarInfoChange.
        StartCoroutine(ChangeCar());
    }

    /// <summary>
    /// Set to 1 by the first button press and never reset, so only the opening spawn in Start uses
    /// CarAnimStart.
    /// </summary>
    int switchedByButton;
    // This function will change and instantiate next car.
    public void btnNext()
    {
        // A null controller means no switch is in progress; presses during the roughly 3.1 second
        // transition are ignored, click sound included.
        if (CarAnimator.runtimeAnimatorController == null)
        {
            switchedByButton = 1;
            // We will remove look target of camera. We will plan to set its position and rotation back.
            MainCamera.GetComponent<RCC_CameraOrbit>().target = null;
            MainCamera.transform.position = MainCameraTransform.position;
            MainCamera.transform.rotation = MainCameraTransform.rotation;

            // The shown car must still be kinematic, meaning it has not been released by
            // ChangeCar. The bound of 3 stops Next at index 3.
            if (Car.GetComponent<Rigidbody>().isKinematic == true)
                if (CarIndex < 3)
                {
                    CarIndex++;
                    StartCoroutine(ChangeCar());
                }

            // The click plays even when the index is already at its limit and no switch happens.
            AS.clip = ClickSound;
            AS.Play();
        }
    }

    // This function will change and instantiate previous car.
    public void btnPre()
    {
        if (CarAnimator.runtimeAnimatorController == null)
        {
            switchedByButton = 1;
            // We will remove look target of camera. We will plan to set its position and rotation back.
            MainCamera.GetComponent<RCC_CameraOrbit>().target = null;
            MainCamera.transform.position = MainCameraTransform.position;
            MainCamera.transform.rotation = MainCameraTransform.rotation;
            // Same guards as btnNext, with 0 as the lower bound.
            if (Car.GetComponent<Rigidbody>().isKinematic == true)
                if (CarIndex > 0)
                {
                    CarIndex--;
                    StartCoroutine(ChangeCar());
                }

            AS.clip = ClickSound;
            AS.Play();

        }
    }
    /// <summary>
    /// The timeline is: release the old car, wait 0.1 s, spawn the new car, wait 1.5 s, run Info,
    /// wait 1.5 s, then clear the controller. Total lock time is about 3.1 s.
    /// </summary>
    IEnumerator ChangeCar()
    {
        // If there is any car, we will let it drive off by enabling its physics and AI.
        if (Car != null)
        {
            // The old car drives off under AI and is removed once the switch is over.
            Car.GetComponent<Rigidbody>().isKinematic = false;
            Car.GetComponent<RCC_CarControllerV3>().enabled = true;
            Car.GetComponent<RCC_AICarController>().enabled = true;
            // The old car gets 3 seconds of AI driving before it is destroyed, so it visibly
            // leaves while the new one appears.
            Destroy(Car, 3f);
        }

        if (switchedByButton != 0)
        {
            // The start animation is replaced only after a button switch; the first call from
            // Start keeps CarAnimStart.
            CarAnimator.runtimeAnimatorController = CarInfoChange;
        }

        yield return new WaitForSeconds(0.1f);

        Car = Instantiate(Cars[CarIndex]);
        Car.transform.position = GeneratePosition.transform.position;
        Car.transform.rotation = GeneratePosition.transform.rotation;
        Car.SetActive(true);

        yield return new WaitForSeconds(1.5f);

        Info();

        yield return new WaitForSeconds(1.5f);
        // Clearing the controller is what re-enables btnNext and btnPre.
        CarAnimator.runtimeAnimatorController = null;
    }

    /// <summary>
    /// Callback handed to the interstitial ad; it ignores the result, so the level loads whether or
    /// not the ad finishes.
    /// </summary>
    void Result(bool result)
    {
    }



    public void btnPlay()
    {
        AS.clip = RideSOund;
        AS.Play();

        // A stored ShowAds value of 2 skips the interstitial; any other value shows it when the ad
        // manager reports one available.
        if (PlayerPrefs.GetInt("ShowAds") != 2)
            if (Singleton<AdsManager>.Instance.IsAdAvailable(AdsManager.AdType.INTERSTATIAL))
            {
                Singleton<AdsManager>.Instance.ShowAd(AdsManager.AdType.INTERSTATIAL, Result);
            }

        int CurrentLevel = PlayerPrefs.GetInt("CurrentLevel");
        // Stored as index plus one so that 0 can mean no car saved yet, which is how Start reads
        // it.
        PlayerPrefs.SetInt("CurrentCar", CarIndex + 1);
        // The scene is loaded by the level number as text, so CurrentLevel 5 loads a scene named
        // "5".
        StartCoroutine(StartLevel(CurrentLevel.ToString()));
    }

    public void btnBuy()
    {
        AS.clip = ClickSound;
        AS.Play();

        int Price = 0;

        if (CarIndex == 1)
        {
            Price = 10000;


            // For example, with TotalCash 12000 and CarIndex 1, the price of 10000 fits:
            // Car2Unlocked becomes "True" and 2000 is left. With 8000, the free-cash panel opens
            // instead.
            if (Price <= PlayerPrefs.GetInt("TotalCash"))
            {
                PlayerPrefs.SetString("Car2Unlocked", "True");
                PlayerPrefs.SetInt("TotalCash", PlayerPrefs.GetInt("TotalCash") - Price);
                BuyButton.SetActive(false);
                PlayButton.SetActive(true);
                InfoText.text = " ";
                ConfirmatiopnPanel.SetActive(false);
            }
            else
            {
                CallFreeCash(true);
            }
        }
        else if (CarIndex == 2)
        {
            Price = 20000;

            if (Price <= PlayerPrefs.GetInt("TotalCash"))
            {
                PlayerPrefs.SetString("Car3Unlocked", "True");
                PlayerPrefs.SetInt("TotalCash", PlayerPrefs.GetInt("TotalCash") - Price);
                BuyButton.SetActive(false);
                PlayButton.SetActive(true);
                InfoText.text = " ";
                ConfirmatiopnPanel.SetActive(false);
            }
            else
            {
                CallFreeCash(true);
            }
        }
        else if (CarIndex == 3)
        {
            Price = 30000;

            if (Price <= PlayerPrefs.GetInt("TotalCash"))
            {
                PlayerPrefs.SetString("Car4Unlocked", "True");
                PlayerPrefs.SetInt("TotalCash", PlayerPrefs.GetInt("TotalCash") - Price);
                BuyButton.SetActive(false);
                PlayButton.SetActive(true);
                InfoText.text = " ";
                ConfirmatiopnPanel.SetActive(false);
            }
            else
            {
                CallFreeCash(true);
            }
        }
        else if (CarIndex == 4)
        {
            Price = 55000;

            if (Price <= PlayerPrefs.GetInt("TotalCash"))
            {
                PlayerPrefs.SetString("Car5Unlocked", "True");
                PlayerPrefs.SetInt("TotalCash", PlayerPrefs.GetInt("TotalCash") - Price);
                BuyButton.SetActive(false);
                PlayButton.SetActive(true);
                InfoText.text = " ";
                ConfirmatiopnPanel.SetActive(false);
            }
            else
            {
                CallFreeCash(true);
            }
        }

        // After any purchase attempt, the navigation and Buy/Play buttons are rebuilt from
        // PlayerPrefs, using the same rules as the second half of Info.
        if (CarIndex == 0)
        {
            PreButton.SetActive(false);
            NextButton.SetActive(true);

            InfoText.text = string.Empty;
            BuyButton.SetActive(false);
            PlayButton.SetActive(true);
        }
        else if (CarIndex == 1)
        {
            PreButton.SetActive(true);
            NextButton.SetActive(true);

            // Key "3" equal to 1 gates car 1. Without it, neither Buy nor Play is shown, only the
            // level requirement text.
            if (PlayerPrefs.GetInt("3") == 1)
            {
                if (PlayerPrefs.GetString("Car2Unlocked") == "True")
                {
                    PlayButton.SetActive(true);
                    BuyButton.SetActive(false);
                    InfoText.text = string.Empty;
                }
                else
                {
                    PlayButton.SetActive(false);
                    BuyButton.SetActive(true);
                    InfoText.text = "Price: 10,000";
                }
            }
            else
            {
                BuyButton.SetActive(false);
                PlayButton.SetActive(false);
                InfoText.text = "Unlock At Level 3";
            }


        }
        else if (CarIndex == 2)
        {
            PreButton.SetActive(true);
            NextButton.SetActive(true);

            if (PlayerPrefs.GetInt("7") == 1)
            {
                if (PlayerPrefs.GetString("Car3Unlocked") == "True")
                {
                    PlayButton.SetActive(true);
                    BuyButton.SetActive(false);
                    InfoText.text = string.Empty;
                }
                else
                {
                    PlayButton.SetActive(false);
                    BuyButton.SetActive(true);
                    InfoText.text = "Price: 20,000";
                }
            }
            else
            {
                BuyButton.SetActive(false);
                PlayButton.SetActive(false);
                InfoText.text = "Unlock At Level 7";
            }


        }
        else if (CarIndex == 3)
        {
            PreButton.SetActive(true);
            NextButton.SetActive(false);

            if (PlayerPrefs.GetInt("11") == 1)
            {
                if (PlayerPrefs.GetString("Car4Unlocked") == "True")
                {
                    PlayButton.SetActive(true);
                    BuyButton.SetActive(false);
                    InfoText.text = string.Empty;
                }
                else
                {
                    PlayButton.SetActive(false);
                    BuyButton.SetActive(true);
                    InfoText.text = "Price: 30,000";
                }
            }
            else
            {
                BuyButton.SetActive(false);
                PlayButton.SetActive(false);
                InfoText.text = "Unlock At Level 11";
            }


        }
        else if (CarIndex == 4)
        {
            PreButton.SetActive(true);
            NextButton.SetActive(false);

            if (PlayerPrefs.GetInt("--") == 1)
            {
                if (PlayerPrefs.GetString("Car5Unlocked") == "True")
                {
                    PlayButton.SetActive(true);
                    BuyButton.SetActive(false);
                    InfoText.text = string.Empty;
                }
                else
                {
                    PlayButton.SetActive(false);
                    BuyButton.SetActive(true);
                    InfoText.text = "Price: 55,000";
                }
            }
            else
            {
                BuyButton.SetActive(false);
                PlayButton.SetActive(false);
                InfoText.text = "Unlock At Level --";
            }
        }
    }
    public void ShowHideConfirm()
    {
        // Each call flips the confirmation panel between shown and hidden.
        if (ConfirmatiopnPanel.active)
        {
            ConfirmatiopnPanel.SetActive(false);
        }
        else
        {
            ConfirmatiopnPanel.SetActive(true);
        }
    }


    /// <summary>
    /// notEnoughCash picks the wording: true for failed purchase, false for a voluntary request.
    /// Each call toggles the panel, so a second call closes it along with the confirmation panel.
    /// </summary>
    public void CallFreeCash(bool notEnoughCash)
    {
        if (notEnoughCash)
        {
            AdTitleText.text = "NOT ENOUGH CASH";
            ADDescText.text = "YOU DONT HAVE ENOUGH CASH \n TO BUY THIS CAR";
        }
        else
        {
            AdTitleText.text = "WANT MORE CASH?";
            ADDescText.text = "WATCH FREE AD TO GET \n FREE CASH";
        }
        // Closing plays the click and also hides the confirmation panel; opening is silent.
        if (FreeCashPanel.active)
        {
            AS.clip = ClickSound;
            AS.Play();

            ConfirmatiopnPanel.SetActive(false);
            FreeCashPanel.SetActive(false);
        }
        else if (FreeCashPanel.active == false)
        {
            FreeCashPanel.SetActive(true);
        }
    }

    public void btnYesCash()
    {
        AS.clip = ClickSound;
        AS.Play();

      // Connectivity is checked before asking the ad manager, so an offline player gets the
      // no-internet message rather than the no-ads one.
      if(Application.internetReachability==NetworkReachability.NotReachable)  
        {
            NoadsPanel.SetActive(true);
            txtDet.text = "NO INTERNET CONNECTION. \n TRY AGAIN LATER.";
        }
      else
        if (Singleton<AdsManager>.Instance.IsAdAvailable(AdsManager.AdType.REWARDED_VIDEO))
        {
            // The callback adds 500 to TotalCash when the ad manager invokes it. Update then shows
            // the new total on the next frame.
            Singleton<AdsManager>.Instance.ShowAd(AdsManager.AdType.REWARDED_VIDEO, (bool result) =>
            {
                PlayerPrefs.SetInt("TotalCash", PlayerPrefs.GetInt("TotalCash") + 500);
            });
            FreeCashPanel.SetActive(false);
            ConfirmatiopnPanel.SetActive(false);
        }
        else
        {
            NoadsPanel.SetActive(true);
            txtDet.text = "No ads at this time. \n Try again later.";
        }
    }
    /// <summary>
    /// Closes the message panel along with both cash panels it was opened over.
    /// </summary>
    public void btnNoadsClose()
    {
        NoadsPanel.SetActive(false);
        FreeCashPanel.SetActive(false);
        ConfirmatiopnPanel.SetActive(false);
    }

    public void btnBack()
    {
        AS.clip = ClickSound;
        AS.Play();
        PlayerPrefs.SetInt("ShowLevel", 1);

        Application.LoadLevel("MainMenu");
    }

    IEnumerator StartLevel(string LevelName)
    {
        // Mutes all audio during loading; Start in this scene turns it back up on return.
        AudioListener.volume = 0;

        LoadingPanel.SetActive(true);

        // LoadingPanel stays visible until the async load replaces the scene.
        yield return Application.LoadLevelAsync(LevelName);
    }


    /// <summary>
    /// Called from ChangeCar once the new car is spawned. It sets the stat bars for CarIndex, then
    /// sets Prev/Next and Buy/Play from the level flag and the CarNUnlocked string.
    /// </summary>
    void Info()
    {
        if (CarIndex == 0)
        {
            FillerSpeed.fillAmount = 0.5f;
            FillerBrake.fillAmount = 0.6f;
            FillerHandel.fillAmount = 0.4f;
        }
        else if (CarIndex == 1)
        {
            FillerSpeed.fillAmount = 0.65f;
            FillerBrake.fillAmount = 0.5f;
            FillerHandel.fillAmount = 0.55f;
        }
        else if (CarIndex == 2)
        {
            FillerSpeed.fillAmount = 0.78f;
            FillerBrake.fillAmount = 0.65f;
            FillerHandel.fillAmount = 0.65f;
        }
        else if (CarIndex == 3)
        {
            FillerSpeed.fillAmount = 0.85f;
            FillerBrake.fillAmount = 0.7f;
            FillerHandel.fillAmount = 0.75f;
        }
        else if (CarIndex == 4)
        {
            PreButton.SetActive(true);
            NextButton.SetActive(false);

            FillerSpeed.fillAmount = 0.95f;
            FillerBrake.fillAmount = 0.8f;
            FillerHandel.fillAmount = 0.85f;

            if (PlayerPrefs.GetInt("--") == 1)
            {
                if (PlayerPrefs.GetString("Car5Unlocked") == "True")
                {
                    PlayButton.SetActive(true);
                    BuyButton.SetActive(false);
                    InfoText.text = string.Empty;
                }
                else
                {
                    PlayButton.SetActive(false);
                    BuyButton.SetActive(true);
                    InfoText.text = "Price: 55,000";
                }
            }
            else
            {
                BuyButton.SetActive(false);
                PlayButton.SetActive(false);
                InfoText.text = "Unlock At Level --";
            }

        }

        // Covers every index from 0 to 4. Index 0 is always playable, and Next is hidden at 3 and
        // 4.
        if (CarIndex == 0)
        {
            PreButton.SetActive(false);
            NextButton.SetActive(true);

            InfoText.text = string.Empty;
            BuyButton.SetActive(false);
            PlayButton.SetActive(true);
        }
        else if (CarIndex == 1)
        {
            PreButton.SetActive(true);
            NextButton.SetActive(true);

            if (PlayerPrefs.GetInt("3") == 1)
            {
                if (PlayerPrefs.GetString("Car2Unlocked") == "True")
                {
                    PlayButton.SetActive(true);
                    BuyButton.SetActive(false);
                    InfoText.text = string.Empty;
                }
                else
                {
                    PlayButton.SetActive(false);
                    BuyButton.SetActive(true);
                    InfoText.text = "Price: 10,000";
                }
            }
            else
            {
                BuyButton.SetActive(false);
                PlayButton.SetActive(false);
                InfoText.text = "Unlock At Level 3";
            }


        }
        else if (CarIndex == 2)
        {
            PreButton.SetActive(true);
            NextButton.SetActive(true);

            if (PlayerPrefs.GetInt("7") == 1)
            {
                if (PlayerPrefs.GetString("Car3Unlocked") == "True")
                {
                    PlayButton.SetActive(true);
                    BuyButton.SetActive(false);
                    InfoText.text = string.Empty;
                }
                else
                {
                    PlayButton.SetActive(false);
                    BuyButton.SetActive(true);
                    InfoText.text = "Price: 20,000";
                }
            }
            else
            {
                BuyButton.SetActive(false);
                PlayButton.SetActive(false);
                InfoText.text = "Unlock At Level 7";
            }


        }
        else if (CarIndex == 3)
        {
            PreButton.SetActive(true);
            NextButton.SetActive(false);

            if (PlayerPrefs.GetInt("11") == 1)
            {
                if (PlayerPrefs.GetString("Car4Unlocked") == "True")
                {
                    PlayButton.SetActive(true);
                    BuyButton.SetActive(false);
                    InfoText.text = string.Empty;
                }
                else
                {
                    PlayButton.SetActive(false);
                    BuyButton.SetActive(true);
                    InfoText.text = "Price: 30,000";
                }
            }
            else
            {
                BuyButton.SetActive(false);
                PlayButton.SetActive(false);
                InfoText.text = "Unlock At Level 11";
            }


        }
        else if (CarIndex == 4)
        {
            PreButton.SetActive(true);
            NextButton.SetActive(false);

            if (PlayerPrefs.GetInt("--") == 1)
            {
                if (PlayerPrefs.GetString("Car5Unlocked") == "True")
                {
                    PlayButton.SetActive(true);
                    BuyButton.SetActive(false);
                    InfoText.text = string.Empty;
                }
                else
                {
                    PlayButton.SetActive(false);
                    BuyButton.SetActive(true);
                    InfoText.text = "Price: 55,000";
                }
            }
            else
            {
                BuyButton.SetActive(false);
                PlayButton.SetActive(false);
                InfoText.text = "Unlock At Level --";
            }
        }



    }
    void Update()
    {
        // Refreshed every frame so purchases and ad rewards show without any explicit UI update.
        TotalCashText.text = "$ " + PlayerPrefs.GetInt("TotalCash");
    }

}
