/*
 * Builds the whole scene under one root kept in a static field, then serves the host's lookups and
 * inputs from that root, so Build must run before FindAll, Find, Click, Send or Pass. Build wires
 * component fields directly through the small helpers Make, Add, Button, Banner, Tween and
 * BoxPanel. Click and Send deliver messages with SendMessage, Pass fakes a trigger entry, and Drag
 * drives the Input stub across three EngineLoop frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's scene, as the engine loads it: every object with its fields wired, built under an
/// inactive root that is activated last, so that each Awake finds its fields set. The host's taps,
/// swipes and messages are here too.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Set only by Build; every lookup walks down from here, so calling one before Build throws a
    /// NullReferenceException.
    /// </summary>
    static GameObject root;

    public static GameObject Build()
    {
        root = new GameObject("Scene");
        root.SetActive(false);
        Transform top = root.transform;

        GameObject cameraObject = Make("Main Camera", top);
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<AudioListener>();
        // GameManager.Start reaches this camera's AudioListener through Camera.main, which in
        // Unity finds the camera tagged MainCamera.
        cameraObject.AddComponent<CaptureCam>().cameraComponent = cameraObject.AddComponent<Camera>();
        cameraObject.GetComponent<Camera>().backgroundColor = new Color(0.3f, 0.6f, 0.9f);

        GameObject main = Make("GameManager", top);
        GameManager game = main.AddComponent<GameManager>();
        main.AddComponent<ScoreManager>();
        main.AddComponent<CoinManager>();
        main.AddComponent<AudioSource>();
        SoundManager sound = main.AddComponent<SoundManager>();
        foreach (string clip in new[] { "button", "tick", "unlock", "banner", "rewarded" })
        {
            // GetField gives null for a name with no public field, so renaming a SoundManager clip
            // field makes this line throw.
            typeof(SoundManager).GetField(clip).SetValue(sound, new AudioClip { name = clip });
        }
        main.AddComponent<ScreenshotSharer>();

        // Prefabs are not in the scene: they wait under an inactive parent.
        Transform prefabs = Make("Prefabs", top, false).transform;
        Shader black = Shader.Find("Black");
        Material paint = new Material(Shader.Find("Car"));
        List<Character> cars = new List<Character>();
        // The format "000" pads the number: 7 gives id "007", so ids run from "001" to "015".
        // GameManager.Awake counts "001" as owned.
        for (int i = 1; i <= 15; i++)
        {
            Character car = Add<Character>("Car " + i.ToString("000"), prefabs);
            car.id = i.ToString("000");
            car.name = "Car " + car.id;
            car.shaderBlack = black;
            // Each car has its own MeshRenderer, but all of them share the one paint Material.
            car.characterMesh = car.gameObject.AddComponent<MeshRenderer>();
            car.characterMesh.sharedMaterial = paint;
            cars.Add(car);
        }

        Transform ui = Make("UI", top).transform;
        StartPanel start = game.startPanel = Add<StartPanel>("StartPanel", ui);

        GamePanel gamePanel = game.gamePanel = Add<GamePanel>("GamePanel", ui);
        gamePanel.scoreLabel = Add<UILabel>("Score", gamePanel.transform);
        gamePanel.topScoreLabel = Add<UILabel>("Top", gamePanel.transform);
        Button("PauseButton", gamePanel.transform, gamePanel);

        PausePanel pause = game.pausePanel = Add<PausePanel>("PausePanel", ui);
        pause.unPauseButton = Button("BtnUnPause", pause.transform, pause).AddComponent<UIButton>();
        pause.unPauseLable = Add<UILabel>("Countdown", pause.transform);

        EndPanel end = game.endPanel = Add<EndPanel>("EndPanel", ui);
        Transform e = end.transform;
        end.scoreLabel = Add<UILabel>("Score", e);
        end.highscoreLabel = Add<UILabel>("Top", e);
        // The four banners each hold a child named "Label", so a path such as "BannerAds/Label" is
        // needed to reach one particular label.
        end.bannerRate = Banner("BannerRate", end);
        end.rateLabel = Add<UILabel>("Label", end.bannerRate.transform);
        end.rateButton = Button("BtnRate", end.bannerRate.transform, end);
        end.bannerAds = Banner("BannerAds", end);
        end.adsLabel = Add<UILabel>("Label", end.bannerAds.transform);
        end.adsButton = Button("ButtonAds", end.bannerAds.transform, end);
        end.bannerGift = Banner("BannerGift", end);
        end.giftLable = Add<UILabel>("Label", end.bannerGift.transform);
        end.giftButton = Button("ButtonGift", end.bannerGift.transform, end);
        end.bannerPrize = Banner("BannerPrize", end);
        end.prizeLable = Add<UILabel>("Label", end.bannerPrize.transform);
        Button("ButtonGacha", end.bannerPrize.transform, end);
        // The share card starts inactive, so Click cannot reach ButtonShare until the card is
        // activated.
        end.shareUI = Make("ShareCard", e, false);
        end.sharePhoto = Add<UITexture>("Photo", end.shareUI.transform);
        Button("ButtonShare", end.shareUI.transform, end);
        Button("ButtonRank", e, end);
        Button("ButtonReplay", e, end);

        GiftPanel gift = game.giftPanel = Add<GiftPanel>("GiftPanel", ui);
        BoxPanel(gift, "Gift", top);
        gift.giftContent = Make("GiftContent", gift.transform);
        Tween<TweenScale>(gift.giftContent);
        gift.giftLabel = Add<UILabel>("Coins", gift.giftContent.transform);

        PrizePanel prize = game.prizePanel = Add<PrizePanel>("PrizePanel", ui);
        BoxPanel(prize, "Prize", top);
        // This must follow BoxPanel on the line above, because BoxPanel is what sets
        // prize.BtnBehind.
        Button("PrizeAgainButton", prize.BtnBehind.transform, prize);
        // The prize panel and the character panel get the same list instance.
        prize.characters = cars;

        CharacterPanel carsPanel = game.characterPanel = Add<CharacterPanel>("CharacterPanel", ui);
        Transform c = carsPanel.transform;
        carsPanel.playerPrefabs = cars;
        // The anchor and the light sit under the scene root, outside the UI tree.
        carsPanel.characterAnchor = Make("CharacterAnchor", top).transform;
        carsPanel.characterLight = Add<Light>("CharacterLight", top);
        carsPanel.characterName = Add<UILabel>("Name", c);
        carsPanel.countLabel = Add<UILabel>("Count", c);
        carsPanel.priceLabel = Add<UILabel>("Price", c);
        carsPanel.selButtonBg = Add<UISprite>("SelectIcon", c);
        carsPanel.unLockEffect = Make("UnlockEffect", c);
        Button("CharacterSel", c, carsPanel);
        Button("ButtonClose", c, carsPanel);

        // SettingPanel is not wired into GameManager. Only the start screen's Settings button
        // reaches it, by sending Show.
        SettingPanel settings = Add<SettingPanel>("SettingPanel", ui, false);
        settings.SoundIcon = Add<UISprite>("SoundIcon", settings.transform);
        settings.Batterybg = Add<UISprite>("BatteryBg", settings.transform);
        foreach (string handler in new[] { "ButtonSound", "ButtonBattery", "ButtonRestore", "ButtonMail", "ButtonLanguage", "ButtonClose" })
        {
            Button(handler, settings.transform, settings);
        }

        // An explicit message decouples the two names: the label reads "Play", but the click sends
        // ButtonPlay.
        Button("Play", start.transform, start, "ButtonPlay");
        Button("Cars", start.transform, carsPanel, "Show");
        Button("Settings", start.transform, settings, "Show");

        Add<Collider>("ScoreCounter", top).gameObject.AddComponent<ScoreCounter>();
        Add<Collider>("Player", top).gameObject.tag = "Player";

        // Activating the root wakes every object at once.
        root.SetActive(true);
        return root;
    }

    /// <summary>
    /// The objects whose path ends in PATH: its last name is the object's, and the names before it
    /// are those of its parents, in order, with others allowed between them.
    /// </summary>
    public static IEnumerable<GameObject> FindAll(string path)
    {
        // Example with path "EndPanel/Label": names is ["EndPanel", "Label"]. For BannerRate's
        // Label, i starts at 1 and the parent BannerRate does not match. EndPanel matches
        // names[0], so i becomes 0 and the object is kept. All four banner labels match in the
        // same way.
        string[] names = path.Split('/');
        return All(root.transform).Where(t =>
        {
            int i = names.Length - 1;
            if (t.name != names[i]) return false;
            for (Transform p = t.parent; p != null && i > 0; p = p.parent)
            {
                // Ancestors are matched greedily from the nearest one upward, and a matched name
                // is never revisited.
                if (p.name == names[i - 1]) i--;
            }
            return i == 0;
        }).Select(t => t.gameObject);
    }

    public static GameObject Find(string path)
    {
        return FindAll(path).FirstOrDefault();
    }

    static IEnumerable<Transform> All(Transform parent)
    {
        // Pre-order and lazy: the root comes first, then each child's whole subtree in child
        // order. Because the walk runs on each call, it also sees objects created after Build.
        // Find therefore returns the first match in this order.
        return new[] { parent }.Concat(parent.Cast<Transform>().SelectMany(All));
    }

    /// <summary>
    /// Taps the visible button at PATH: the engine sends it OnClick, as NGUI does.
    /// </summary>
    public static bool Click(string path)
    {
        // Names such as ButtonClose and PlayButton occur in several panels. Only a match that is
        // active in the hierarchy and carries ButtonOnClick counts, so the visible one is picked.
        GameObject button = FindAll(path).FirstOrDefault(b => b.activeInHierarchy && b.GetComponent<ButtonOnClick>());
        if (button == null) return false;
        button.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    public static bool Send(string path, string message)
    {
        GameObject target = Find(path);
        if (target == null) return false;
        // Unlike Click, this ignores whether the target is active. It uses the default options,
        // under which Unity reports an error when no component receives the message.
        target.SendMessage(message);
        return true;
    }

    /// <summary>
    /// Presses, moves the mouse dx pixels sideways and releases, over three frames.
    /// </summary>
    public static void Drag(float dx)
    {
        // The press starts at the screen's centre, and a positive dx moves right.
        Vector3 at = new Vector3(Screen.width / 2f, Screen.height / 2f);
        // Each change gets its own frame, so a script polling Input in Update sees the press, the
        // move and the release in three successive Updates.
        Input.PressMouse(at);
        EngineLoop.Frame();
        Input.MoveMouse(at + new Vector3(dx, 0f));
        EngineLoop.Frame();
        Input.ReleaseMouse();
        EngineLoop.Frame();
    }

    /// <summary>
    /// The Player car enters the ScoreCounter trigger.
    /// </summary>
    public static void Pass()
    {
        // The Player's Collider is passed as the argument, as a trigger would give it.
        Find("ScoreCounter").SendMessage("OnTriggerEnter", Find("Player").GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
    }

    static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject made = new GameObject(name);
        // The active flag set afterwards is the object's own flag; under an inactive parent it
        // still stays inactive in the hierarchy.
        made.transform.parent = parent;
        made.SetActive(active);
        return made;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    // A button with ButtonOnClick sending the handler to its panel, and a label with its name.
    static GameObject Button(string name, Transform parent, Component target, string message = null)
    {
        ButtonOnClick button = Add<ButtonOnClick>(name, parent);
        // The message goes to the panel's GameObject, so any component there with a matching
        // method handles it. Without a message, the button's own name is the handler, e.g.
        // "PauseButton".
        button.target = target.gameObject;
        button.message = message ?? name;
        // The label makes Program.Print list the button as "path: name".
        button.gameObject.AddComponent<UILabel>().text = name;
        return button.gameObject;
    }

    static GameObject Banner(string name, EndPanel end)
    {
        GameObject banner = Make(name, end.transform);
        Tween<TweenPosition>(banner, end.gameObject, "BannerAnimFinish");
        return banner;
    }

    static T Tween<T>(GameObject on, GameObject receiver = null, string message = null) where T : UITweener, new()
    {
        T tween = on.AddComponent<T>();
        // The tween starts disabled, so it does not run until something enables it. With no
        // receiver it sends nothing when it finishes.
        tween.enabled = false;
        tween.eventReceiver = receiver;
        tween.callWhenFinished = message;
        return tween;
    }

    // What the gift and prize panels share: the box with its light and anchor, the effects, the tip,
    // the splash and the two rows of buttons.
    static void BoxPanel(dynamic panel, string name, Transform world)
    {
        // GiftPanel and PrizePanel get their fields set through dynamic, since they are filled by
        // the same code. A field missing on either type throws a RuntimeBinderException only when
        // this runs. The casts to Component keep the transform access and the Button calls
        // statically bound.
        Transform p = ((Component)panel).transform;
        // The name prefix tells the gift box from the prize box, whose own children share the
        // names PrizeBox, Mesh, Ribbon and Bow.
        GameObject anchor = Make(name + "BoxAnchor", world);
        PrizeBox box = Add<PrizeBox>("PrizeBox", anchor.transform);
        GameObject mesh = Make("Mesh", box.transform);
        mesh.AddComponent<MeshFilter>();
        mesh.AddComponent<UISprite>().spriteName = "box";
        box.meshGift = mesh;
        box.giftMeshs = new List<Mesh> { new Mesh(), new Mesh() };
        box.giftObjMeshs = new List<GameObject> { Make("Ribbon", box.transform), Make("Bow", box.transform) };
        // When the shrink tween ends, it sends DestoryBox to the box object.
        box.meshScale = Tween<TweenScale>(mesh, box.gameObject, "DestoryBox");
        box.prizeEffect = Add<ParticleSystem>("BoxEffect", anchor.transform, false);
        box.prizeEffect.gameObject.AddComponent<UISprite>().spriteName = "sparkles";
        GameObject pre = Make("BtnPre", p);
        GameObject behind = Make("BtnBehind", p);
        // PrizeButton goes in the front row; the other three buttons go behind it.
        Button("PrizeButton", pre.transform, (Component)panel);
        foreach (string handler in new[] { "PlayButton", "ShareButton", "CloseButton" })
        {
            Button(handler, behind.transform, (Component)panel);
        }
        panel.prizeBoxAncthor = anchor;
        panel.prizeBox = box;
        panel.prizeLight = Add<Light>(name + "Light", world).gameObject;
        panel.effect = Make("Effect", p);
        panel.BtnPre = pre;
        panel.BtnBehind = behind;
        panel.buttomTip = Add<UILabel>("Tip", p);
        panel.splash = Tween<TweenAlpha>(Make("Splash", p));
    }
}
