// The game's scenes, as the Unity editor's scene files would give them: the objects, children and fields
// that the scripts look up or bind, made in code and registered with the engine stand-in's Host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEditor.Events;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code when Host loads that scene by name. Register must run before
/// Host.Start, so that "Init", "Home" and "Theme1" resolve. Every object without a parent goes into
/// roots, and Screen walks those.
/// </summary>
public static class Scenes
{
    // The roots the scenes made, in order (the screen is printed from them).
    static List<GameObject> roots = new List<GameObject>();
    static string baseUrl;

    public static void Register(string contentFolder, string sdCardFolder)
    {
        // Cleared so that Screen lists only objects built after this registration.
        roots.Clear();
        // GetFullPath makes a relative folder argument into an absolute URL.
        baseUrl = "file://" + Path.GetFullPath(contentFolder) + "/";
        // Set before any scene is built, so scripts reading it in Awake or Start already see the
        // given folder.
        Android.MusicPlay.SDCardDir = sdCardFolder;
        Host.RegisterScene("Init", Init);
        Host.RegisterScene("Home", Home);
        Host.RegisterScene("Theme1", Theme1);
    }

    // The set-up of the start and the tests: the content beside the program, and an SD card folder in
    // the player's data folder holding a copy of one song.
    public static void RegisterFor(string dataFolder)
    {
        // Resolved from the program's base directory, not the working directory, so the program
        // can be started from any folder.
        string content = Path.Combine(AppContext.BaseDirectory, "content");
        string sd = Path.Combine(dataFolder, "sdcard");
        Directory.CreateDirectory(sd);
        // Overwrite is on, so reusing a data folder on a later run does not throw because the copy
        // already exists.
        File.Copy(Path.Combine(content, "song1.mp3"), Path.Combine(sd, "My Song.mp3"), true);
        Register(content, sd);
    }

    // Home is on screen: its manager is up and the fade-in is over.
    public static bool HomeShown()
    {
        // Program.RunUntil polls this. SceneFader.instance is read without a check, so call it
        // only after Init has built the fader. An inactive canvas together with a fully
        // transparent Fade image marks the end of the fade-in.
        return HomeManager.instance != null && !SceneFader.instance.canvas.activeSelf && SceneFader.instance.img.color.a == 0;
    }

    // The texts of the active objects, as "Path/To/Object: text", in hierarchy order.
    public static List<string> Screen()
    {
        var lines = new List<string>();
        // Unity's == treats destroyed objects as null, so roots torn down on a scene change drop
        // out here instead of throwing in Texts.
        roots.RemoveAll(r => r == null);
        foreach (GameObject r in roots) Texts(r.transform, r.name, lines);
        return lines;
    }

    /// <summary>
    /// Walks depth first. An inactive object hides its whole subtree, even children that are active
    /// themselves. A disabled Text skips only its own line, and its children are still visited.
    /// Line breaks are escaped so each text stays one line, which keeps Program's diff line-based.
    /// Example: "HomeManager/Home/SongName: ...".
    /// </summary>
    static void Texts(Transform t, string path, List<string> lines)
    {
        if (!t.gameObject.activeSelf) return;
        Text text = t.GetComponent<Text>();
        if (text != null && text.enabled) lines.Add(path + ": " + text.text.Replace("\n", "\\n"));
        foreach (Transform c in t) Texts(c, path + "/" + c.name, lines);
    }

    /// <summary>
    /// AddComponent on an active object runs Awake at once, so components added earlier here exist
    /// when later ones wake. Fields assigned after AddComponent, such as baseUrl, adn and the keys,
    /// are in place by Start but not during Awake.
    /// </summary>
    static void Init()
    {
        Obj("RemoteCfg").AddComponent<RemoteCfg>();
        Obj("Configuration").AddComponent<Configuration>();
        Obj("RemoteFilesData").AddComponent<RemoteFilesData>().baseUrl = baseUrl;

        CoreData data = Obj("CoreData").AddComponent<CoreData>();
        // Eight gradients make eight balls for AchievementObj's count, matching the eight ball
        // buttons built in BallList.
        data.ballGradient = Enumerable.Range(0, 8).Select(i => new Gradient()).ToArray();
        // Awake drops the first entry.
        data.achievementList = new List<AchievementObj> { new AchievementObj() };
        // Target 0 means "all". For example, UNLOCK_BALL_ALL needs all 8 gradients' balls open,
        // while UNLOCK_BALL_5 needs 5.
        foreach (var (type, target) in new[] {
            (AchievementType.UNLOCK_BALL_5, 5), (AchievementType.UNLOCK_BALL_ALL, 0),
            (AchievementType.UNLOCK_THEME_2, 2), (AchievementType.UNLOCK_THEME_ALL, 0),
            (AchievementType.UNLOCK_SONG_5, 5), (AchievementType.UNLOCK_SONG_10, 10), (AchievementType.UNLOCK_SONG_ALL, 0) })
            data.achievementList.Add(new AchievementObj { type = type, target = target });

        Obj("CoreUser").AddComponent<CoreUser>();
        Obj("AnalyticHelper").AddComponent<AnalyticHelper>();

        GameObject ads = Obj("AdsManager");
        AdsManager manager = ads.AddComponent<AdsManager>();
        // The manager and the network share one object; the manager reaches the network only
        // through adn.
        AdIronSource iron = ads.AddComponent<AdIronSource>();
        iron.androidAppKey = "ironsource-app-key";
        manager.adn = iron;
        ads.AddComponent<AppsFlyerInit>().appsFlyerKey = "appsflyer-dev-key";

        Obj("FirebaseSDK").AddComponent<FirebaseSDK>();
        Obj("SuperpoweredSDK").AddComponent<SuperpoweredSDK>();

        SceneFader fader = Obj("SceneFader").AddComponent<SceneFader>();
        fader.canvas = Obj("Canvas", fader.gameObject);
        fader.img = Add<Image>("Fade", fader.canvas);
        // The Loading text starts hidden, as do the LoadingBar and the Overlay below it, so only
        // the Fade image shows at first.
        fader.text = Label("Loading", fader.canvas, "LOADING...");
        fader.text.gameObject.SetActive(false);
        // A straight ramp from 0 to 1 over one time unit.
        fader.curve = AnimationCurve.Linear(0, 0, 1, 1);
        fader.loadingBar = Obj("LoadingBar", fader.canvas, false);
        fader.loadingProgress = Add<Image>("Progress", fader.loadingBar);
        fader.percent = Label("Percent", fader.loadingBar);
        fader.overlay = Add<Image>("Overlay", fader.canvas);
        fader.overlay.gameObject.SetActive(false);
        fader.overlayText = Label("Text", fader.overlay.gameObject, "PLEASE WAIT...");

        Obj("LocalizationManager").AddComponent<LocalizationManager>();
        Obj("SoundManager").AddComponent<SoundManager>();
        Obj("InAppPurchaser").AddComponent<InAppPurchaser>();
        Obj("GameLoader").AddComponent<GameLoader>();
    }

    static void Home()
    {
        HomeManager home = Obj("HomeManager").AddComponent<HomeManager>();
        GameObject h = home.gameObject;

        // Home is tab 0. BallList and SettingList come back inactive, and Achievement is made
        // inactive, so only the main tab shows at first.
        GameObject main = home.homeContainer = Obj("Home", h);
        home.songName = Label("SongName", main);
        home.levelText = Label("Level", main);
        home.bestScoreText = Label("BestScore", main);
        Tap("Play", main, home.Play);
        home.diskAnim = new[] { Add<Animation>("Disk", main) };
        home.effectParticles = new[] { Add<ParticleSystem>("Effect", main) };
        SongList(main);
        LeaderBoard(main);

        home.contentTabs = new[] { main, BallList(h), Obj("Achievement", h, false), SettingList(h) };
        home.groundMusic = Add<GroundMusic>("GroundMusic", h);
        home.adminButton = Tap("AdminButton", h, home.AdminButton_click).gameObject;
        home.achievementBadgeText = Label("Text", Obj("Badge", h));

        GameObject bottom = Obj("BottomButtons", h);
        // The four bottom buttons are listed in the same order as the four content tabs: home,
        // balls, achievement, settings.
        home.bottomButtons = new[] {
            Tap("HomeButton", bottom, home.ShowHome_Click).gameObject, Tap("BallsButton", bottom, home.ShowBallList).gameObject,
            Tap("AchievementButton", bottom, home.ShowAchievement).gameObject, Tap("SettingsButton", bottom, home.ShowSettings).gameObject };

        // TopBar is its own root, not a child of HomeManager.
        TopBar();
    }

    static void SongList(GameObject parent)
    {
        SongList list = Add<SongList>("SongList", parent);
        GameObject view = Obj("Scroll View", list.gameObject);
        ScrollRect scroll = view.AddComponent<ScrollRect>();
        GameObject content = Obj("Content", Obj("Viewport", view));
        // The scroll content and the list's container are one RectTransform, so rows added to the
        // container scroll with the view.
        scroll.content = list.container = (RectTransform)content.transform;

        list.facebookButton = Obj("FacebookButton", content);
        list.openedItem = SongRow("OpenedItem", content);
        list.lockedItem = SongRow("LockedItem", content);
        list.videoItem = SongRow("VideoItem", content);
        list.inviteItem = SongRow("InviteItem", content);
        list.localItem = SongRow("LocalItem", content);
        // The upload row: free, for a video, for diamonds (SongList shows one of them).
        Tap("Button1", content, () => list.UploadButton_Click(1)).gameObject.SetActive(false);
        Tap("Button2", content, () => list.UploadButton_Click(2)).gameObject.SetActive(false);
        // Only Button3 gets a Price label, under its BuyButton child; all three upload buttons
        // start hidden.
        GameObject buy = Tap("Button3", content, () => list.UploadButton_Click(3)).gameObject;
        Label("Price", Obj("BuyButton", buy));
        buy.SetActive(false);
        list.effectItem = Obj("EffectItem", content);
        list.upButton = Tap("UpButton", list.gameObject, list.ScrollToTop).gameObject;
        list.upButton.SetActive(false);
    }

    // A row template: copies of it are the rows; its button's call is kept by Instantiate, as in a scene.
    static GameObject SongRow(string name, GameObject content)
    {
        SongItem item = Add<SongItem>(name, content);
        item.nameText = Label("Name", item.gameObject);
        // A persistent listener is copied by Instantiate, and its target is remapped to the copy's
        // own SongItem, so each row calls its own OnClick. A listener added with AddListener would
        // be lost on every copy.
        UnityEventTools.AddPersistentListener(item.gameObject.AddComponent<Button>().onClick, item.OnClick);
        // The template stays hidden, so only its copies can show as rows.
        item.gameObject.SetActive(false);
        return item.gameObject;
    }

    static void LeaderBoard(GameObject parent)
    {
        LeaderBoardUI board = Add<LeaderBoardUI>("LeaderBoardUI", parent);
        Image frame = Add<Image>("Frame", board.gameObject);
        // Only the Image component is off; the object stays active, so the Mask and Photo children
        // are still walked.
        frame.enabled = false;
        board.profileImage = Add<Image>("Photo", Obj("Mask", frame.gameObject));
        board.profileImage.gameObject.SetActive(false);
        board.profileText = Label("Profile", board.gameObject);
        board.titleText = Label("Title", board.gameObject);
        board.diamondText = Label("FreeDiamonds", board.gameObject);
        Tap("LoginButton", board.gameObject, board.FacebookLogin_Click);
    }

    static GameObject BallList(GameObject parent)
    {
        BallList list = Add<BallList>("BallList", parent);
        list.ballContainer = Obj("Balls", list.gameObject);
        for (int i = 0; i < 8; i++)
        {
            // A fresh copy for each pass. Capturing i directly would leave every closure with its
            // final value, so tapping Ball1 would call Click(8).
            int id = i;
            // Buttons are named Ball1 to Ball8 but pass ids 0 to 7, and each holds Normal, Lock
            // (with Video and Purchase/Text) and a hidden Select.
            GameObject ball = Tap("Ball" + (i + 1), list.ballContainer, () => list.Click(id)).gameObject;
            Obj("Normal", ball);
            GameObject locked = Obj("Lock", ball);
            Obj("Video", locked);
            Label("Text", Obj("Purchase", locked));
            Obj("Select", ball, false);
        }
        Tap("Close", list.gameObject, list.Close);
        list.gameObject.SetActive(false);
        return list.gameObject;
    }

    static GameObject SettingList(GameObject parent)
    {
        SettingList settings = Add<SettingList>("SettingList", parent);
        GameObject s = settings.gameObject;
        GameObject content = Obj("Content", Obj("Viewport", Add<ScrollRect>("Scroll View", s).gameObject));
        // Child 0 is the blank spacer; SettingList.Start hides rows 3, 4, 6 and 7 and lays out the rest.
        Obj("Blank", content);
        settings.sound = Toggle("Sound", content, settings.SoundToggle);
        settings.music = Toggle("Music", content, settings.MusicToggle);
        // By child index, rows 3, 4, 6 and 7 are Vibration, Notifications, Restore and Support.
        // Inserting a child before them shifts which rows Start hides.
        Obj("Vibration", content);
        Obj("Notifications", content);
        // The Value label sits inside the Language button, so it is printed as
        // ".../Language/Value".
        settings.langText = Label("Value", Tap("Language", content, settings.ShowLanguageSelection).gameObject);
        Obj("Restore", content);
        Obj("Support", content);
        Tap("RateUs", content, settings.RateUs);
        Tap("Policy", content, settings.Policy_Click);
        Tap("Credit", content, settings.ShowCredit);
        // Version and Close sit outside the scroll content, so the spacer-based layout does not
        // touch them.
        settings.versionText = Label("Version", s);
        Tap("Close", s, settings.Close);
        s.SetActive(false);
        return s;
    }

    /// <summary>
    /// The returned Image becomes the setting's sound or music field. Each toggle has a hidden Off
    /// child and a Text carrying a LocalizedText with the key "ON".
    /// </summary>
    static Image Toggle(string name, GameObject content, UnityAction onClick)
    {
        Image image = Add<Image>(name, content);
        image.gameObject.AddComponent<Button>().onClick.AddListener(onClick);
        Obj("Off", image.gameObject, false);
        Label("Text", image.gameObject).gameObject.AddComponent<LocalizedText>().key = "ON";
        return image;
    }

    /// <summary>
    /// Called by both Home and Theme1, so each scene gets its own bar; the bar is returned so
    /// Theme1 can add the milestone art.
    /// </summary>
    static TopBar TopBar()
    {
        TopBar bar = Obj("TopBar").AddComponent<TopBar>();
        GameObject b = bar.gameObject;
        bar.diamondContainer = Tap("Diamonds", b, bar.ShowShop).gameObject;
        bar.diamiondText = Label("Text", bar.diamondContainer);
        bar.diamondPlusText = Label("Plus", bar.diamondContainer);
        bar.diamondPlusAnim = bar.diamondPlusText.gameObject.AddComponent<Animation>();
        // The score box starts hidden; its Text and Animation hang off that hidden object.
        GameObject score = Obj("Score", b, false);
        bar.scoreText = Label("Text", score);
        bar.scorePlusAnim = score.AddComponent<Animation>();
        Tap("FreeVideo", b, bar.ShowFreeVideo);
        // Popups open here (Util.ShowPopUp).
        bar.overlayCanvas = Obj("OverlayCanvas", b);
        return bar;
    }

    static void Theme1()
    {
        GameController controller = Obj("GameController").AddComponent<GameController>();
        Obj("Spawner").AddComponent<Spawner>();
        Obj("Ball").AddComponent<Ball>();

        UIController ui = Obj("UIController").AddComponent<UIController>();
        ui.gameover = Add<GameCompletedUI>("GameOver", ui.gameObject).gameObject;
        Label("Title", ui.gameover, "GAME OVER");
        // The lambda reads the static GameController.c when tapped, not the controller built
        // above.
        Tap("Home", ui.gameover, () => GameController.c.OffGame());
        ui.gameover.SetActive(false);

        LevelUI level = Obj("LevelUI").AddComponent<LevelUI>();
        // Set after AddComponent, so GameController sees it from Start on.
        controller.levelUI = level;
        GameObject l = level.gameObject;
        level.levelBar = Obj("LevelBar", l);
        level.progressBar = Add<Image>("Progress", level.levelBar);
        level.currentLevel = Label("Current", level.levelBar);
        level.nextLevel = Label("Next", level.levelBar);
        level.songNameText = Label("SongName", l);
        level.bestScoreText = Label("BestScore", l);
        level.bestScoreText.gameObject.SetActive(false);
        level.newLevelText = Label("NewLevel", l);
        level.newLevelText.gameObject.SetActive(false);
        GameObject endless = Obj("EndlessLevel", l, false);
        level.currentEndlessLevel = Label("Text", endless);
        Image mode = Add<Image>("SelectMode", l);
        // Made as an Image with a Button added, rather than through Tap, so SelectMode carries an
        // Image.
        mode.gameObject.AddComponent<Button>().onClick.AddListener(level.SwitchMode);
        level.selectModeText = Label("Text", mode.gameObject);

        // The score milestones' art: the point effect and the emo faces.
        TopBar bar = TopBar();
        bar.emoImage = Add<Image>("Emo", bar.gameObject);
        bar.emoImage.gameObject.SetActive(false);
        // Three slots, all left null.
        bar.emoList = new Sprite[3];
        bar.emoAnim = bar.emoImage.gameObject.AddComponent<ParticleSystem>();
        bar.effectPointScore = bar.gameObject.AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// Every object gets a RectTransform for UI layout. SetParent with worldPositionStays false
    /// keeps local values. The object is parented before SetActive, so the active flag affects only
    /// this object and what hangs under it.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        else roots.Add(go);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A named child that carries one component of type T.
    /// </summary>
    static T Add<T>(string name, GameObject parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        // The text defaults to empty, which Screen still prints as "path: ".
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// AddListener registers a runtime listener that Instantiate does not copy, unlike the
    /// persistent one in SongRow.
    /// </summary>
    static Button Tap(string name, GameObject parent, UnityAction onClick)
    {
        Button b = Add<Button>(name, parent);
        b.onClick.AddListener(onClick);
        return b;
    }
}
