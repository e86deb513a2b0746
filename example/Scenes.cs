// The example's scenes: lays out in code, as the engine's scene files would, the scenes the
// scripts load or live in, and registers a builder for each by name. No game rule lives here.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        Engine.Scenes["MainMenu"] = BuildMainMenu;
        Engine.Scenes["CarSelection"] = BuildCarSelection;
        // Levels 1 to 16 are registered under their numbers as scene names, "1" to "16".
        for (int level = 1; level <= 16; level++)
        {
            // The copy is needed because the lambda captures a variable: the loop's own variable
            // ends at 17, so without it every builder would build level 17.
            int number = level;
            Engine.Scenes[number.ToString()] = () => BuildLevel(number);
        }
    }

    /// <summary>
    /// Each object starts as a root and is then moved under its parent. SetActive comes last, and
    /// while a scene is being built Engine.Wake returns at once, so nothing wakes before the
    /// builder has set every field.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged", bool active = true)
    {
        GameObject go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Panels start inactive, and so do all their children, until a script shows them.
    /// </summary>
    static GameObject Panel(string name, GameObject parent = null) { return Obj(name, parent, active: false); }

    static Text Label(string name, GameObject parent = null) { return Obj(name, parent).AddComponent<Text>(); }

    static Image Picture(string name, GameObject parent = null) { return Obj(name, parent).AddComponent<Image>(); }

    /// <summary>A button whose first child is its icon.</summary>
    static GameObject IconButton(string name, GameObject parent)
    {
        GameObject button = Obj(name, parent);
        button.AddComponent<Button>();
        Picture("Icon", button);
        return button;
    }

    static GameObject Trigger(string tag, GameObject parent = null)
    {
        // The object's name equals its tag, so the trigger command can name it either way. Its
        // BoxCollider is what OnTriggerEnter receives.
        GameObject trigger = Obj(tag, parent, tag);
        trigger.AddComponent<BoxCollider>();
        return trigger;
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    /// <summary>The music object, carried from scene to scene once made.</summary>
    static void Music()
    {
        // FindGameObjectWithTag sees only active scene objects. The kept music object survives
        // LoadScene, so later scenes find it and no second one is made.
        if (GameObject.FindGameObjectWithTag("MusicManager")) return;
        GameObject music = Obj("MusicManager", tag: "MusicManager");
        music.AddComponent<AudioSource>();
        Object.DontDestroyOnLoad(music);
    }

    static void BuildMainMenu()
    {
        Music();
        GameObject levels = Panel("LevelPanel");
        for (int level = 1; level <= 16; level++)
        {
            GameObject button = Obj(level.ToString(), levels);
            // Only level 1 starts with an enabled button and a hidden Lock child; levels 2 to 16
            // start with the button disabled and Lock shown.
            button.AddComponent<Button>().enabled = level == 1;
            button.AddComponent<CheckUnlockedLevel>();
            Obj("Lock", button, active: level != 1);
        }
        Obj("Ads").AddComponent<ShowRewarded>();
        // Assigning after AddComponent is still in time, because the engine holds back Awake until
        // the builder has finished.
        Obj("MainMenu").AddComponent<MainMenu>().LevelPanel = levels;
    }

    static void BuildCarSelection()
    {
        Music();
        GameObject panelObject = Obj("CarSelectionPanel");
        panelObject.AddComponent<AudioSource>();
        CarSelectionPanel panel = panelObject.AddComponent<CarSelectionPanel>();
        panel.Cars = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject car = Obj("Car" + (i + 1));
            car.AddComponent<Rigidbody>().isKinematic = true;
            car.AddComponent<RCC_CarControllerV3>().enabled = false;
            car.AddComponent<RCC_AICarController>().enabled = false;
            // Prefab takes the car out of the scene's roots, so it never wakes and neither show
            // nor lookups reach it; only the Cars array holds it.
            panel.Cars[i] = Engine.Prefab(car);
        }
        panel.LoadingPanel = Panel("LoadingPanel");
        panel.GeneratePosition = Obj("GeneratePosition");
        // The object is placed at (0, 0, 5), so Describe lists its position, unlike objects left
        // at the origin.
        panel.GeneratePosition.transform.position = new Vector3(0, 0, 5);
        panel.FillerSpeed = Picture("FillerSpeed");
        panel.FillerBrake = Picture("FillerBrake");
        panel.FillerHandel = Picture("FillerHandel");
        // The MainCamera tag lets a lookup by that tag find this object.
        panel.MainCamera = Obj("MainCamera", tag: "MainCamera");
        panel.MainCamera.AddComponent<RCC_CameraOrbit>();
        panel.MainCameraTransform = Obj("CameraHome").transform;
        panel.InfoText = Label("InfoText");
        panel.BuyButton = Obj("btnBuy");
        panel.PlayButton = Obj("btnPlay");
        panel.NextButton = Obj("btnNext");
        panel.PreButton = Obj("btnPre");
        panel.NoadsPanel = Panel("NoadsPanel");
        panel.txtDet = Label("txtDet", panel.NoadsPanel);
        panel.TotalCashText = Label("TotalCashText");
        panel.FreeCashPanel = Panel("FreeCashPanel");
        panel.AdTitleText = Label("AdTitleText", panel.FreeCashPanel);
        panel.ADDescText = Label("ADDescText", panel.FreeCashPanel);
        panel.ConfirmatiopnPanel = Panel("ConfirmationPanel");
        panel.ClickSound = Clip("Click");
        panel.RideSOund = Clip("Ride");
        panel.CarAnimStart = new RuntimeAnimatorController { name = "CarAnimStart" };
        panel.CarInfoChange = new RuntimeAnimatorController { name = "CarInfoChange" };
        panel.CarAnimator = Obj("CarInfo").AddComponent<Animator>();
    }

    static void BuildLevel(int level)
    {
        Music();
        // The RCC camera, like the minimap, is one object handed to both managers.
        GameObject rccCamera = Obj("RCCCamera");
        rccCamera.AddComponent<RCC_Camera>();
        Obj("FixedCam").AddComponent<RCC_FixedCamera>();
        Obj("MainCamera", tag: "MainCamera").AddComponent<RCC_CameraOrbit>();
        // The wheels' rotator starts disabled, so show lists no spin until a script enables it.
        Obj("Wheels", tag: "Wheels").AddComponent<Rotator>().enabled = false;
        GameObject miniMap = Obj("MiniMap");

        GameObject managerObject = Obj("GameManager");
        GameManager manager = managerObject.AddComponent<GameManager>();
        managerObject.AddComponent<AudioSource>();
        // Only level 1 sets GameManager to show its notification at start.
        manager._ShowNotificationOnStart = level == 1;
        manager.RCCCamera = rccCamera;
        manager.MyMiniMap = miniMap;
        manager.ClickSound = Clip("Click");
        manager.RaceMusic = Clip("RaceMusic");
        manager.UICanvas1 = Obj("UICanvas1");
        manager.LevelNoText = Label("LevelNoText", manager.UICanvas1);
        manager.UICanvas2 = Obj("UICanvas2");
        // Only UICanvas2 gets a Canvas component, so only it reports canvas on or off.
        manager.UICanvas2.AddComponent<Canvas>();
        manager.PausePanel = Panel("PausePanel");
        manager.GameOverPanel = Panel("GameOverPanel");
        manager.GotoStorePanel = Panel("GotoStorePanel");
        manager.LoadingPanel = Panel("LoadingPanel");
        manager.LikeUsPanel = Panel("LikeUsPanel");
        manager.NotificationPanel = Panel("NotificationPanel");
        manager.NotificationText = Label("NotificationText", manager.NotificationPanel);
        // Everything under the complete panel is hidden with it. The medal images are built as
        // panels too, so they stay hidden even after the panel is shown.
        GameObject complete = manager.LevelCompletePanel = Panel("LevelCompletePanel");
        Obj("btnNext", complete).AddComponent<Button>();
        manager.GoldImage = Panel("GoldImage", complete);
        manager.SilverImage = Panel("SilverImage", complete);
        manager.BronzeImage = Panel("BronzeImage", complete);
        manager.InfoTitleText1 = Label("InfoTitleText1", complete);
        manager.InfoTitleText2 = Label("InfoTitleText2", complete);
        manager.infoText1 = Label("infoText1", complete);
        manager.infoText2 = Label("infoText2", complete);
        manager.infoText3 = Label("infoText3", complete);
        manager.TotalText = Label("TotalText", complete);
        manager.PowerUps = Obj("PowerUps");
        // The PUNos trigger sits under PowerUps and has two renderer children.
        GameObject nos = Trigger("PUNos", manager.PowerUps);
        Obj("Bottle", nos).AddComponent<MeshRenderer>();
        Obj("Glow", nos).AddComponent<MeshRenderer>();

        GameObject managerNormal = Obj("LevelManager");
        managerNormal.AddComponent<AudioSource>();
        LevelManagerNormal levelManager = managerNormal.AddComponent<LevelManagerNormal>();
        levelManager.Cars = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Player cars are tagged Player, but as prefabs they are outside the scene, so a tag
            // lookup finds none until one is instantiated.
            GameObject car = Obj("PlayerCar" + (i + 1), tag: "Player");
            car.AddComponent<Rigidbody>();
            car.AddComponent<RCC_CarControllerV3>();
            car.AddComponent<CarManager>();
            car.AddComponent<PlayerController>();
            levelManager.Cars[i] = Engine.Prefab(car);
        }
        levelManager.RCCCamera = rccCamera;
        levelManager.StartPoint = Obj("StartPoint");
        // Each level's start point lies 10 units further along z, so level 3's is at (0, 0, 30).
        levelManager.StartPoint.transform.position = new Vector3(0, 0, 10 * level);
        levelManager.ActionCam = Obj("ActionCam");
        levelManager.RCCCanvas = Obj("RCCCanvas");
        levelManager.RCCCanvas.AddComponent<Canvas>();
        levelManager.MenuCanvas = Obj("MenuCanvas");
        // Each of these buttons has its Icon image as its first child, made by IconButton.
        manager.SoundButton = IconButton("SoundButton", levelManager.MenuCanvas);
        manager.MusicButton = IconButton("MusicButton", levelManager.MenuCanvas);
        manager.ButtonArrows = IconButton("ButtonArrows", levelManager.MenuCanvas);
        manager.ButtonTilt = IconButton("ButtonTilt", levelManager.MenuCanvas);
        manager.ButtonSteering = IconButton("ButtonSteering", levelManager.MenuCanvas);
        levelManager.CounterText = Obj("CounterText");
        // The children keep this order, so index 0 is Count3 and index 3 is Go.
        foreach (string count in new[] { "Count3", "Count2", "Count1", "Go" }) Picture(count, levelManager.CounterText);
        levelManager.SkipButton = Obj("btnSkip");
        levelManager.MyMiniMap = miniMap;
        levelManager.Sound1 = Clip("One");
        levelManager.Sound2 = Clip("Two");
        levelManager.Sound3 = Clip("Three");
        levelManager.SoundGo = Clip("Go");

        // There are two AI cars, AICar1 and AICar2. Each has a hidden BoostEffect, a txtPos label
        // showing its number and one wheel collider.
        for (int i = 1; i <= 2; i++)
        {
            GameObject ai = Obj("AICar" + i, tag: "AICar");
            ai.AddComponent<RCC_CarControllerV3>();
            ai.AddComponent<RCC_AICarController>();
            ai.AddComponent<AIBoostControl>().BoostEffect = Panel("BoostEffect", ai);
            Obj("txtPos", ai).AddComponent<TextMesh>().text = i.ToString();
            Obj("Wheel", ai).AddComponent<WheelCollider>();
        }
        // One checkpoint, named and tagged CP, sits under CheckPoints.
        Trigger("CP", Obj("CheckPoints"));
        // These race triggers are root objects, each named and tagged as given, for use with the
        // trigger command.
        Trigger("FinishLine");
        Trigger("Stoper");
        Trigger("DesCar");
        Trigger("Changer");
    }
}
