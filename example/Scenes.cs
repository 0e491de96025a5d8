// The game's scenes and prefabs, made in code as the engine's scene files would hold them: each
// builder makes the objects, wires the scripts' public fields and leaves the rest to the game.
// Art and audio are blank placeholders: clips with a name and a length, images with no picture.
using System;
using System.Linq;
using SytaVel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder below runs while EngineHost is building a scene or a prefab. The Awake, OnEnable
/// and Start of what it makes therefore wait until the whole builder has returned, so every public
/// field set here is already in place when a script first runs.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The scene names level0 to level7 come from this count. The same count sets
    /// MainManager.NumberOfLevels and the number of Level objects in the level selector.
    /// </summary>
    public const int NumberOfLevels = 8;

    /// <summary>
    /// Only the builders are registered here; a scene is built when EngineHost loads it by name. If
    /// a script asks to load a name that is missing here, the load logs an error and changes
    /// nothing.
    /// </summary>
    public static void Register()
    {
        EngineHost.AddScene("logo", Logo);
        EngineHost.AddScene("main", Menu);
        EngineHost.AddScene("game", Game);
        for (int i = 0; i < NumberOfLevels; i++)
        {
            // The copy is needed because every lambda captures the same loop variable. Without it,
            // each scene would be built with the value i has after the loop, so "level0" would
            // call Level(8).
            int level = i;
            EngineHost.AddScene("level" + level, () => Level(level));
        }
        // The script execution order: the panels fill and hide themselves before MainScene opens the menu's panel.
        EngineHost.SetExecutionOrder(typeof(LevelSelectorPanel), -1);
        // Types with no set order count as 0, and ties are broken by the components' ids. So these
        // two panels run ahead of MainScene and every other script, in Awake, OnEnable, Start and
        // Update alike.
        EngineHost.SetExecutionOrder(typeof(DialogsPanel), -1);
    }

    /// <summary>
    /// Parenting comes before SetActive. SetParent with false keeps the local position, which is
    /// zero for a fresh object, not the world position. Passing active false builds the object
    /// hidden.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each component gets an object of its own, named after it. Scripts that share an object are
    /// added with AddComponent on gameObject instead, as the animators below are.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    static Text Label(string name, Transform parent)
    {
        return Add<Text>(name, parent);
    }

    /// <summary>
    /// The index is appended to each name: Objs("Level", 8, parent) makes Level0 to Level7, in that
    /// order under the parent, so array index i matches object Level{i}.
    /// </summary>
    static GameObject[] Objs(string name, int count, Transform parent)
    {
        return Enumerable.Range(0, count).Select(i => Obj(name + i, parent)).ToArray();
    }

    /// <summary>
    /// The length in samples is seconds × 44100, for a mono, non-streamed clip at 44100 Hz. For
    /// example, Clip("click", 0.1f) has 4410 samples and lasts 0.1 s.
    /// </summary>
    static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    /// <summary>
    /// The index is appended to each name: Clips("dialog", 10, 2) gives dialog0 to dialog9, two
    /// seconds each.
    /// </summary>
    static AudioClip[] Clips(string name, int count, float seconds)
    {
        return Enumerable.Range(0, count).Select(i => Clip(name + i, seconds)).ToArray();
    }

    static AudioSource Source(string name, Transform parent, AudioClip clip)
    {
        var source = Add<AudioSource>(name, parent);
        source.clip = clip;
        // playOnAwake is turned off, so the source stays silent until a script plays it.
        source.playOnAwake = false;
        return source;
    }

    /// <summary>
    /// This makes a root object whose only component is a GraphicRaycaster. Host.tap lets the
    /// player tap what lies beneath it only while the raycaster is enabled, and Host.Show prints it
    /// as on or off. With takesTaps false, the canvas refuses taps until a script turns the
    /// raycaster on.
    /// </summary>
    static GraphicRaycaster Canvas(string name, bool takesTaps)
    {
        var raycaster = Add<GraphicRaycaster>(name);
        raycaster.enabled = takesTaps;
        return raycaster;
    }

    /// <summary>
    /// The three button objects carry no script. A tap on OkBtn, YesBtn or NoBtn therefore climbs
    /// the tree and reaches the scripts on SubDialogWindow and above.
    /// </summary>
    static SubDialogWindow SubDialog(Transform canvas)
    {
        var window = Add<SubDialogWindow>("SubDialogWindow", canvas);
        window.MessageLine1Top = Label("MessageLine1Top", window.transform);
        window.MessageLine1Center = Label("MessageLine1Center", window.transform);
        window.MessageLine2 = Label("MessageLine2", window.transform);
        window.CenterPositiveButtonObj = Obj("OkBtn", window.transform);
        window.SidePositiveButtonObj = Obj("YesBtn", window.transform);
        window.SideNegativeButtonObj = Obj("NoBtn", window.transform);
        return window;
    }

    // ---- logo: the first scene, with the loader of the managers ----

    static void Logo()
    {
        var logo = Add<LogoScene>("LogoScene");
        logo.FadeSpeed = 1;
        logo.FadePauseDuration = 1;
        // The logo's canvas takes no taps. The text starts at alpha 0, fully transparent, which
        // Host.Show prints as "alpha 0".
        logo.SytaVelText = Label("LogoText", Canvas("Canvas", false).transform);
        logo.SytaVelText.text = "SytaVel";
        logo.SytaVelText.color = new Color(1, 1, 1, 0);
        // Managers() returns an inert prefab that belongs to no scene, so nothing in it wakes
        // until a script instantiates it. In the copy, fields that point inside the prefab are
        // redirected to the copy's own objects.
        Add<ManagersLoader>("ManagersLoader").ManagersPrefab = Managers();
    }

    static GameObject Managers()
    {
        return EngineHost.Prefab(() =>
        {
            var root = Obj("Managers");

            var portal = Add<PortalManager>("PortalManager", root.transform);
            portal.FacebookPage = "https://www.facebook.com/sample.page";
            portal.BazaarDeveloperId = "sample_developer";

            var ads = Add<AdManager>("AdManager", root.transform);
            ads.BazaarBannerAdTypesArr = new[] { AdTypes.Adad };
            ads.BazaarFullScreenAdTypesArr = new AdTypes[0];
            ads.BazaarVideoAdTypesArr = new[] { AdTypes.Tapsell };
            ads.TapsellKey = "sample-tapsell-key";
            ads.TapsellZoneId = "sample-video-zone";

            var store = Add<StoreManager>("StoreManager", root.transform);
            // There are eleven item ids, and each gets the same id behind a fixed prefix as its
            // store id. Only coinpackage is consumable.
            store.ProductsArr = new[] { "level1", "level2", "level3", "level4", "level5", "level6", "level7", "all", "newall", "alldialogs", "coinpackage" }
                .Select(item => new ProductData { ItemId = item, BazaarId = "bazaar_" + item, IsConsumable = item == "coinpackage" }).ToArray();

            var main = Add<MainManager>("MainManager", root.transform);
            main.LoadingImageFadeDuration = 0.5f;
            main.ForceVideoAdDelay = 60;
            main.NumberOfLevels = NumberOfLevels;
            // The overlay image sits on LoadingCanvas, a child of MainManager's own object, and it
            // is hidden from the start.
            main.LoadingOverlayImage = Add<Image>("LoadingOverlay", Obj("LoadingCanvas", main.transform).transform);
            main.LoadingOverlayImage.gameObject.SetActive(false);
            main.ClickAudio = Source("ClickAudio", main.transform, Clip("click", 0.1f));
            main.PurchaseAudio = Source("PurchaseAudio", main.transform, Clip("purchase", 0.5f));

            var shop = Add<ShopManager>("ShopManager", root.transform);
            shop.AllLevelsPrice = 9000;
            shop.DialogsPrice = 3000;
            shop.CoinPackageCount = 1000;
            shop.VideoCoin = 20;
            shop.TelegramCoins = 50;
            shop.InstagramCoins = 50;
            shop.FreeUntilLevelIndex = 4;
            // Both arrays have eight entries, as many as NumberOfLevels, and the first three
            // entries of each are zero.
            shop.LevelUnlockCoinsArr = new[] { 0, 0, 0, 150, 200, 250, 300, 400 };
            shop.LevelUnlockPricesArr = new[] { 0, 0, 0, 1000, 1000, 2000, 2000, 3000 };

            var product = Add<SytaVelProduct>("SytaVelProduct", root.transform);
            // OtherGamesScreen is a separate prefab, outside this one. When the managers are
            // instantiated, the copy keeps pointing at that prefab rather than at a clone of it.
            product.prefab = OtherGamesScreen();
            // The bundle id is read from the PortalManager added just above, at build time.
            // Because prefab components don't wake, the value copied is whatever that field holds
            // before any Awake or Start of PortalManager runs.
            product.bundleID = portal.PersianBundleIdentifier;
            product.isDebugEnabled = true;
            // A non-empty GAME_GAMES_URL environment variable replaces fileUrl. If the variable is
            // unset or empty, the field keeps the value SytaVelProduct gives it.
            var gamesList = Environment.GetEnvironmentVariable("GAME_GAMES_URL");
            if (!string.IsNullOrEmpty(gamesList)) product.fileUrl = gamesList;
            return root;
        });
    }

    static GameObject OtherGamesScreen()
    {
        return EngineHost.Prefab(() =>
        {
            // This screen is its own canvas and takes taps. BackBtn has no script, so a tap on it
            // passes up to OtherGamesSceneController on the root.
            var screen = Canvas("OtherGamesScreen", true).gameObject;
            var controller = screen.AddComponent<OtherGamesSceneController>();
            controller.gamePoster = Add<Image>("Poster", screen.transform);
            controller.downloadButton = Obj("DownloadBtn", screen.transform);
            controller.downloadText = Label("DownloadText", controller.downloadButton.transform);
            Obj("BackBtn", screen.transform);
            return screen;
        });
    }

    // ---- main: the menu, the level selector and the dialogs player ----

    static void Menu()
    {
        // MainScene sits at the scene's root, outside any canvas, and its fields reach the
        // canvases and panels built below it.
        var scene = Add<MainScene>("MainScene");
        var panels = Canvas("PanelsCanvas", true);
        scene.PanelsRaycaster = panels;
        scene.CoinCountTextGUI = Label("CoinCount", panels.transform);

        var menu = Add<MainPanel>("MainPanel", panels.transform);
        menu.TelegramFreeCoinsTextObj = Obj("TelegramFreeCoins", menu.transform);
        menu.TelegramFreeCoinsText2 = Label("TelegramFreeCoinsText", menu.TelegramFreeCoinsTextObj.transform);
        menu.InstagramFreeCoinsTextObj = Obj("InstagramFreeCoins", menu.transform);
        menu.InstagramFreeCoinsText2 = Label("InstagramFreeCoinsText", menu.InstagramFreeCoinsTextObj.transform);
        scene.MainPanelObj = menu.gameObject;

        var selector = Add<LevelSelectorPanel>("LevelSelectorPanel", panels.transform);
        selector.LockColor = Color.gray;
        selector.AllLevelsPriceText = Label("AllLevelsPrice", selector.transform);
        // Each Level{i} holds a Preview, a Price with its PriceText, and a HighScore with its
        // HighScoreText, so index i of every array below belongs to the same level. For example,
        // Host.Find("PriceText#3") finds level 3's label, because Find counts same-named objects
        // in tree order.
        var levels = Objs("Level", NumberOfLevels, selector.transform);
        selector.LevelPreview = levels.Select(level => Add<Image>("Preview", level.transform)).ToArray();
        selector.PriceObjsArr = levels.Select(level => Obj("Price", level.transform)).ToArray();
        selector.PriceTextsArr = selector.PriceObjsArr.Select(price => Label("PriceText", price.transform)).ToArray();
        selector.ScoreObjsArr = levels.Select(level => Obj("HighScore", level.transform)).ToArray();
        selector.ScoreTextsArr = selector.ScoreObjsArr.Select(score => Label("HighScoreText", score.transform)).ToArray();
        scene.LevelSelectorPanelObj = selector.gameObject;
        scene.MyLevelSelectorPanel = selector;

        var dialogs = Add<DialogsPanel>("DialogsPanel", panels.transform);
        // The panel's own object gets an AudioSource with no clip and with playOnAwake off.
        dialogs.gameObject.AddComponent<AudioSource>().playOnAwake = false;
        dialogs.ColumnCount = 3;
        dialogs.RowCount = 2;
        dialogs.HorizontalDistance = 120;
        dialogs.VerticalDistance = 100;
        dialogs.LockColor = Color.gray;
        dialogs.DialogsPriceText = Label("DialogsPrice", dialogs.transform);
        // Prefab returns the button's GameObject, so GetComponent gives the field the
        // DialogAudioBtn itself. Instantiating that component copies the whole button and returns
        // the copy's DialogAudioBtn.
        dialogs.DialogAudioBtnPrefab = EngineHost.Prefab(() =>
        {
            var button = Add<DialogAudioBtn>("DialogBtn");
            button.MyImage = button.gameObject.AddComponent<Image>();
            return button.gameObject;
        }).GetComponent<DialogAudioBtn>();
        dialogs.PackParentObjPrefab = EngineHost.Prefab(() => Obj("Pack"));
        dialogs.NextPackBtnObj = Obj("NextPackBtn", dialogs.transform);
        dialogs.PrevPackBtnObj = Obj("PrevPackBtn", dialogs.transform);
        dialogs.BuyBtnObj = Obj("BuyBtn", dialogs.transform);
        dialogs.DialogAudioClipsArr = Clips("dialog", 10, 2);
        scene.DialogsPanelObj = dialogs.gameObject;
        scene.MyDialogsPanel = dialogs;

        // Both dialog canvases start with their raycasters off. A tap on CreditsDialog, or on the
        // sub-dialog's buttons, is refused until a script enables the raycaster.
        var dialogsCanvas = Canvas("DialogsCanvas", false);
        scene.DialogsRaycaster = dialogsCanvas;
        scene.CreditsDialog = Add<CreditsDialog>("CreditsDialog", dialogsCanvas.transform).gameObject;

        var subDialogsCanvas = Canvas("SubDialogsCanvas", false);
        scene.SubDialogsRaycaster = subDialogsCanvas;
        scene.MySceneSubDialogWindow = SubDialog(subDialogsCanvas.transform);
    }

    // ---- game: the round's scene; the relatives come with the level's own scene ----

    static void Game()
    {
        // GameScene and everything built beneath it lie under no canvas, so Host.tap takes them
        // only as animation events, and only on objects that have an Animator. ExclamationMark and
        // FoodScoreText each carry one.
        var scene = Add<GameScene>("GameScene");
        scene.MinLookDuration = 1.5f;
        scene.MaxLookDuration = 3;
        scene.MinEatDuration = 2;
        scene.MaxEatDuration = 5;
        scene.FirstTimeEatDuration = 4;
        scene.ExclamationMarkDeltaPos = new Vector3(0, 1, 0);
        scene.FoodScoresArr = new[] { 10, 20, 30 };
        scene.FoodCoinsArr = new[] { 1, 2, 3 };
        scene.GameMusicAudioSource = Source("GameMusic", scene.transform, Clip("music", 60));
        scene.Level8MusicAudioSource = Source("WeddingMusic", scene.transform, Clip("wedding-music", 60));
        scene.MainCharacterParentTr = Obj("MainCharacterParent", scene.transform).transform;
        scene.ExclamationMarkAnimator = Add<Animator>("ExclamationMark", scene.transform);
        scene.ExclamationMarkAnimator.gameObject.AddComponent<AudioSource>().clip = Clip("exclamation", 1);
        scene.FoodScoreParentTr = Obj("FoodScore", scene.transform).transform;
        scene.FoodScoreText = Label("FoodScoreText", scene.FoodScoreParentTr);
        scene.FoodScoreText.gameObject.AddComponent<Animator>();
        scene.FoodScorePosTrArr = Objs("FoodPosition", 3, scene.transform).Select(go => go.transform).ToArray();
        // This makes three positions one row down and two apart: i = 0, 1 and 2 give x = -2, 0 and
        // 2 at y -1.
        for (int i = 0; i < 3; i++) scene.FoodScorePosTrArr[i].localPosition = new Vector3(-2 + 2 * i, -1);
        // The four character prefabs come from one method and differ only in their name and
        // therefore in their clip names.
        scene.MainCharacterAllPrefab = Character("MainCharacter");
        scene.MainCharacterEftariPrefab = Character("MainCharacterEftari");
        scene.MainCharacterKhatmPrefab = Character("MainCharacterKhatm");
        scene.MainCharacterAroosiPrefab = Character("MainCharacterAroosi");

        var panels = Canvas("PanelsCanvas", true);
        scene.PanelsRaycaster = panels;
        scene.ScoreValueText = Label("Score", panels.transform);
        scene.CoinCountTextGUI = Label("CoinCount", panels.transform);
        var gui = Add<GameGuiPanel>("GameGuiPanel", panels.transform);
        gui.PauseBtnObj = Obj("PauseBtn", gui.transform);
        gui.EatBtnObj = Obj("EatBtn", gui.transform);
        gui.LearningTextAnimator = Add<Animator>("LearningText", gui.transform);
        scene.GameGuiPanel = gui.gameObject;

        var dialogs = Canvas("DialogsCanvas", false);
        scene.DialogsRaycaster = dialogs;
        scene.PauseDialog = Add<PauseDialog>("PauseDialog", dialogs.transform).gameObject;
        var gameOver = Add<GameOverDialog>("GameOverDialog", dialogs.transform);
        gameOver.gameObject.AddComponent<AudioSource>().clip = Clip("coin", 0.2f);
        gameOver.ScoreText = Label("ScoreText", gameOver.transform);
        gameOver.HighScoreText = Label("HighScoreText", gameOver.transform);
        // There are three food-count labels, FoodCount0 to FoodCount2, matching the three entries
        // of FoodScoresArr and FoodCoinsArr.
        gameOver.FoodCountsArr = Enumerable.Range(0, 3).Select(i => Label("FoodCount" + i, gameOver.transform)).ToArray();
        gameOver.AllLevelsFoodIconsArr = Objs("FoodIcon", 3, gameOver.transform);
        gameOver.EftariLevelFoodIconsArr = Objs("EftariFoodIcon", 3, gameOver.transform);
        gameOver.KhatmLevelFoodIconsArr = Objs("KhatmFoodIcon", 3, gameOver.transform);
        gameOver.AroosiLevelFoodIconsArr = Objs("AroosiFoodIcon", 3, gameOver.transform);
        scene.GameOverDialog = gameOver.gameObject;

        var subDialogs = Canvas("SubDialogsCanvas", false);
        scene.SubDialogsRaycaster = subDialogs;
        scene.MySceneSubDialogWindow = SubDialog(subDialogs.transform);
    }

    /// <summary>
    /// Each character prefab carries its Animator on its own object, so a clone outside any canvas
    /// can still take an animation event through Host.tap. Clip names join the prefab name and an
    /// index: Character("MainCharacter") gives MainCharacter-caught0, and the food clips come out
    /// as MainCharacter-food0-0.
    /// </summary>
    static MainCharacter Character(string name)
    {
        return EngineHost.Prefab(() =>
        {
            var character = Add<MainCharacter>(name);
            character.MyAnimator = character.gameObject.AddComponent<Animator>();
            character.SpeechBoxObj = Obj("SpeechBox", character.transform);
            character.PlayShortAudioLowChanceValue = 0.3f;
            character.PlayShortAudioMiddleChanceValue = 0.5f;
            character.PlayShortAudioHighChanceValue = 0.8f;
            character.LooseAudioClipsArr = Clips(name + "-caught", 2, 1.5f);
            character.GoToIdleSuccessfullyAudioClipsArr = Clips(name + "-got-away", 2, 1.5f);
            character.GoForFoodAudioClipsArr = Clips(name + "-go-for-food", 2, 1);
            character.FirstFoodGainAudioClipsArr = Clips(name + "-food0-", 2, 1);
            character.SecondFoodGainAudioClipsArr = Clips(name + "-food1-", 2, 1);
            character.ThirdFoodGainAudioClipsArr = Clips(name + "-food2-", 2, 1);
            character.EatingAudioCipsArr = Clips(name + "-eating", 2, 0.5f);
            return character.gameObject;
        }).GetComponent<MainCharacter>();
    }

    // ---- levelN: the relatives at the table ----

    static void Level(int level)
    {
        // Every level scene builds the same table of relatives, except that level 7, the last of
        // the eight, adds Aroos. The room has no canvas, so the Looker and Family objects, which
        // have animators, take taps only as animation events.
        var room = Obj("Relatives").transform;
        var haji = Relative("Haji", room, false, -3);
        Relative("Heshmat", room, true, 3);
        Family("Aunt", room, -1);
        Family("Uncle", room, 1);
        // Family returns the member so that IsAroos can be set on it. Aroos stands at x 0, between
        // Aunt at -1 and Uncle at 1.
        if (level == 7) Family("Aroos", room, 0).IsAroos = true;

        var kid = Add<Kid>("Kid", room);
        kid.MinAudioDelay = 5;
        kid.MaxAudioDelay = 10;
        kid.SpeechBoxObj = Obj("SpeechBox", kid.transform);
        kid.IdleAudioClips = Clips("kid", 2, 1);

        var tv = Add<TV>("TV", room);
        // The TV is given the Haji looker made above in the same scene.
        tv.ChannelChangerLooker = haji;
        tv.ChangeDelay = 0.5f;
        tv.Overlay1 = Obj("Channel1", tv.transform);
        tv.Overlay2 = Obj("Channel2", tv.transform);
    }

    static Looker Relative(string name, Transform room, bool heshmat, float x)
    {
        var looker = Add<Looker>(name, room);
        // Relatives stand at y 1, one row above the Family members at y 0. Haji stands at x -3 and
        // Heshmat at 3.
        looker.transform.localPosition = new Vector3(x, 1);
        looker.IsHeshmat = heshmat;
        looker.MinBusyAudioDelay = 0.5f;
        looker.MaxBusyAudioDelay = 1.5f;
        looker.BusyAudioChance = 0.5f;
        looker.SpeechBoxObj = Obj("SpeechBox", looker.transform);
        looker.SpeechBoxObj.transform.localPosition = new Vector3(0, 1);
        // The second speech box is built inactive, so it is hidden before any script runs.
        looker.SecondPersonSpeechBoxObj = Obj("SecondSpeechBox", looker.transform, false);
        looker.MyAnimator = looker.gameObject.AddComponent<Animator>();
        looker.BusyAudioClipsArr = Clips(name + "-busy", 2, 1.5f);
        looker.LongConversationAudioClipsArr = Clips(name + "-conversation", 1, 4);
        // Relatives that aren't Heshmat get empty arrays rather than null, so a script reading
        // their Length sees 0.
        looker.HeshmatDisconnectAudioClipsArr = heshmat ? Clips(name + "-disconnect", 2, 1) : new AudioClip[0];
        looker.HeshmatTellAudioClipsArr = heshmat ? Clips(name + "-tell", 2, 1.5f) : new AudioClip[0];
        return looker;
    }

    static Family Family(string name, Transform room, float x)
    {
        var member = Add<Family>(name, room);
        member.transform.localPosition = new Vector3(x, 0);
        member.gameObject.AddComponent<Animator>();
        member.ComplaintAudioChance = 0.3f;
        member.SpeechBoxObj = Obj("SpeechBox", member.transform);
        member.ComplaintAudioClips = Clips(name + "-complaint", 2, 1.5f);
        return member;
    }
}
