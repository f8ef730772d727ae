// The start's scene: what the engine would load from the scene file and the Resources folder,
// built in code with plain values a designer would set. Art is blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene in the constructor and assigns the managers' fields at the end. Program
/// reaches the objects through Find, Click and Drag; Click runs the object's entry in actions after
/// its pointer events.
/// </summary>
public class Scene
{
    /// <summary>The button actions that the scene wires, by the object clicked; WORD is their argument.</summary>
    public readonly Dictionary<GameObject, Action<string>> actions = new Dictionary<GameObject, Action<string>>();
    /// <summary>Every object built, prefabs included, by name (the first of a name).</summary>
    public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
    /// <summary>
    /// The inactive holder for every Shape, FoodPiece and prefab. It is assigned in the constructor
    /// before any of them is built, since they are all parented to it.
    /// </summary>
    readonly GameObject prefabs;

    /// <summary>
    /// The corners of a unit square centred on the origin, counter-clockwise from bottom-left. They
    /// are shared by the mesh vertices, the UVs and the collider points.
    /// </summary>
    static readonly Vector3[] square = { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5f, 0.5f, 0) };

    /// <summary>Builds the whole scene and every prefab into a new engine state.</summary>
    public static Scene Build(string prefsFile, int? seed)
    {
        // Reset comes first so the new scene starts from an empty engine state. The prefs file and
        // seed are set before the constructor creates any object.
        Engine.Reset();
        PlayerPrefs.UseFile(prefsFile);
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        return new Scene();
    }

    GameObject Obj(string name, GameObject parent = null, string tag = null, bool active = true, params Type[] components)
    {
        var go = new GameObject(name, components);
        // worldPositionStays false keeps the local transform as created, so later localPosition
        // and localScale values are relative to the parent.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        if (tag != null) go.tag = tag;
        // Activation is applied after parenting. An active child under an inactive parent stays
        // out of the active hierarchy until the parent is activated.
        go.SetActive(active);
        // Only the first object of each name is registered, so later "Label", "Price", "Core" or
        // "Wall" objects are not reachable through objects. Shape relies on "PlayerFoodItem",
        // "SpPlayerFoodItem", "SliceLine" and "OutLine" being registered.
        if (!objects.ContainsKey(name)) objects[name] = go;
        return go;
    }

    /// <summary>
    /// RectTransform is put first in the component list so every UI object has one. The casts on
    /// TouchBase and Joystick depend on this.
    /// </summary>
    GameObject UI(string name, GameObject parent, bool active = true, params Type[] components) =>
        Obj(name, parent, null, active, components.Prepend(typeof(RectTransform)).ToArray());

    /// <summary>A Text whose content is a LocalizationClass key.</summary>
    GameObject Label(string name, GameObject parent, string key)
    {
        // The Text starts out holding the key itself, and Localizer is added only after the key is
        // set.
        GameObject go = UI(name, parent, true, typeof(Text));
        go.GetComponent<Text>().text = key;
        go.AddComponent<Localizer>();
        return go;
    }

    GameObject Button(string name, GameObject parent, Action<string> action, string key = null)
    {
        GameObject go = UI(name, parent, true, typeof(Image), typeof(Button));
        // The label child is always named "Label", so objects holds only the first label built.
        if (key != null) Label("Label", go, key);
        // A button built with a null action gets no entry, and clicking it only reaches its
        // components' pointer handlers.
        if (action != null) actions[go] = action;
        return go;
    }

    static void Show(bool active, params GameObject[] objs) { foreach (GameObject go in objs) go.SetActive(active); }

    static Mesh SquareMesh() => new Mesh
    {
        vertices = (Vector3[])square.Clone(),
        triangles = new[] { 0, 1, 2, 0, 2, 3 },
        uv = square.Select(v => new Vector2(v.x + 0.5f, v.y + 0.5f)).ToArray()
    };

    /// <summary>A square of side 1 centred on the origin: mesh, renderer and polygon collider.</summary>
    GameObject Square(string name, GameObject parent, string tag = null, bool trigger = false)
    {
        GameObject go = Obj(name, parent, tag, true, typeof(MeshFilter), typeof(MeshRenderer), typeof(PolygonCollider2D));
        go.GetComponent<MeshFilter>().mesh = SquareMesh();
        // The collider outline is the same four corners with z dropped.
        go.GetComponent<PolygonCollider2D>().points = square.Select(v => (Vector2)v).ToArray();
        go.GetComponent<PolygonCollider2D>().isTrigger = trigger;
        return go;
    }

    static void Place(GameObject go, float x, float y, float z, float scale)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        // Only x and y are scaled; the z scale stays 1.
        go.transform.localScale = new Vector3(scale, scale, 1);
    }

    /// <summary>A player or bot shape, single-player or online.</summary>
    GameObject Shape(string name, string tag, bool online, float scale, float mass)
    {
        // Built under the inactive prefab holder, so the shape itself never enters the active
        // hierarchy.
        GameObject go = Square(name, prefabs, tag);
        Place(go, 0, 0, 0, scale);
        var body = go.AddComponent<Rigidbody2D>();
        body.mass = mass;
        body.drag = 2;
        GameObject core = Square("Core", go, "Core");
        // The core sits at local z -1 at a fifth of the shape's size. With a shape scale of 10,
        // the shape is 10 units wide and its core 2.
        Place(core, 0, 0, -1, 0.2f);
        GameObject arrow = Obj("Arrow", go, null, true, typeof(SpriteRenderer), online ? typeof(ArrowFunctions) : typeof(SpArrowFunctions));
        // One unit to the right in the shape's local space, beyond the square's edge at 0.5. With
        // scale 10 that is 10 world units from the centre.
        arrow.transform.localPosition = new Vector3(1, 0, 0);
        // Stays null for players, so their move components receive a null brain.
        GameObject brain = null;
        if (tag == "Bot")
        {
            // A trigger square on layer 8, three times the shape's size, with its renderer turned
            // off. It is not drawn but still has a collider.
            brain = Square("Brain", go, null, true);
            brain.layer = 8;
            Place(brain, 0, 0, 0, 3);
            var decisions = brain.AddComponent<BrainDecisions>();
            decisions.attackDelay = 0.5f;
            decisions.spawnToAttackDelay = 2;
            decisions.dashCooldown = 3;
            brain.GetComponent<MeshRenderer>().enabled = false;
        }
        var audio = go.AddComponent<AudioSource>();
        var sounds = go.AddComponent<AudioManager>();
        // AudioClip.Create takes samples, channels and frequency. 22050 mono samples at 44100 Hz
        // make the dash clip half a second long; the death clip is one second.
        sounds.dashClip = AudioClip.Create("dash", 22050, 1, 44100, false);
        sounds.deathClip = AudioClip.Create("death", 44100, 1, 44100, false);
        go.AddComponent<Light>();
        if (tag == "Bot") go.AddComponent<BotDrawings>();
        // Online shapes get the Photon-based components and the online prefabs; offline shapes get
        // the Sp variants.
        if (online)
        {
            go.AddComponent<PhotonView>();
            var move = go.AddComponent<MoveByKeys>();
            move.brain = brain;
            move.blurFactor = 0.2f;
            var dash = go.AddComponent<PlayerDashController>();
            // The indexer throws KeyNotFoundException unless the food items, SliceLine and OutLine
            // were built first, which is the constructor's order.
            dash.playerFoodItem = objects["PlayerFoodItem"];
            dash.sliceLinePrefab = objects["SliceLine"];
            // Taken from the PhotonView added above on the same object.
            dash.playerView = go.GetComponent<PhotonView>();
            var functions = go.AddComponent<PlayerFunctions>();
            functions.core = core;
            functions.directionArrow = arrow;
            go.AddComponent<ShaderTilesColorSet>();
            var outliner = go.AddComponent<Outliner>();
            outliner.OutLine = objects["OutLine"];
            outliner.refreshFreq = 2;
            go.AddComponent<LightColorSetter>();
        }
        else
        {
            var move = go.AddComponent<SpMoveByKeys>();
            move.brain = brain;
            var dash = go.AddComponent<SpPlayerDashController>();
            dash.playerFoodItem = objects["SpPlayerFoodItem"];
            dash.sliceLinePrefab = objects["SliceLine"];
            var functions = go.AddComponent<SpPlayerFunctions>();
            functions.core = core;
            functions.directionArrow = arrow;
            go.AddComponent<SpShaderTilesColorSet>();
            go.AddComponent<SpLightColorSetter>();
        }
        return go;
    }

    GameObject FoodPiece(string name, bool online)
    {
        // A trigger square under the prefab holder. Online pieces get PlayerFoodManager; offline
        // ones get SpPlayerFoodManager with a lifetime of 10.
        GameObject go = Square(name, prefabs, null, true);
        go.AddComponent<Rigidbody2D>().drag = 1;
        if (online) go.AddComponent<PlayerFoodManager>();
        else go.AddComponent<SpPlayerFoodManager>().lifetime = 10;
        go.AddComponent<FoodCollisions>();
        return go;
    }

    Scene()
    {
        // Managers first: their Start runs before the menu's.
        GameObject init = Obj("Initialization");
        // The four manager components share one object, and Initialization receives the store and
        // purchaser directly.
        var store = init.AddComponent<PurchaseWithMoney>();
        var purchaser = init.AddComponent<IAPPurchaser>();
        var ads = init.AddComponent<AdsManager>();
        var initialization = init.AddComponent<Initialization>();
        initialization.store = store;
        initialization.purchaser = purchaser;

        // The background sits at z 10 and the camera at z -10, on opposite sides of the z = 0
        // plane where the walls lie.
        GameObject background = Obj("Background");
        background.transform.position = new Vector3(0, 0, 10);
        GameObject cameraObj = Obj("Main Camera", null, "MainCamera", true, typeof(Camera));
        cameraObj.transform.position = new Vector3(0, 0, -10);
        var follower = cameraObj.AddComponent<PlayerCameraFollower>();
        follower.BackgroundQuad = background.transform;

        // The network manager and food generation share one object, and the camera follower
        // receives the network manager.
        GameObject networkObj = Obj("NetworkManager", null, "NetworkManager");
        var network = networkObj.AddComponent<NewworkManagement>();
        follower.networkManager = network;
        var foodGeneration = networkObj.AddComponent<FoodGeneration>();
        GameObject spObj = Obj("SinglePlayerManager", null, "SinglePlayerManager");
        var sp = spObj.AddComponent<SpManagement>();
        GameObject editObj = Obj("EditModeManager", null, "EditModeManager");
        var edit = editObj.AddComponent<EditMode>();
        var tools = editObj.AddComponent<ToolsManager>();
        var buttons = Obj("ButtonsHandler", null, "ButtonsHandler").AddComponent<ButtonsHandler>();

        // The field: containers, obstacles around it, backgrounds.
        GameObject stuff = Obj("GameStuffContainer", null, null, false);
        // These containers are children of the inactive GameStuffContainer, so they and anything
        // put in them stay hidden until it is activated.
        GameObject players = Obj("PlayersContainer", stuff, "PlayersContainer");
        GameObject bots = Obj("BotsContainer", stuff, "BotsContainer");
        GameObject food = Obj("FoodContainer", stuff, "FoodContainer");
        GameObject playerFood = Obj("PlayerFoodContainer", stuff, "PlayerFoodContainer");
        GameObject obstacles = Obj("Obstacles", stuff, "Obstacles");
        // Each wall is a unit square stretched by (w, h). The top wall at y 105 with height 10
        // spans y 100 to 110 and x -110 to 110. The four walls enclose -100 to 100 on both axes
        // and overlap at the corners.
        foreach (var (x, y, w, h) in new[] { (0f, 105f, 220f, 10f), (0f, -105f, 220f, 10f), (105f, 0f, 10f, 220f), (-105f, 0f, 10f, 220f) })
        {
            GameObject wall = Square("Wall", obstacles, "Obstacles");
            wall.transform.localPosition = new Vector3(x, y, 0);
            wall.transform.localScale = new Vector3(w, h, 1);
        }
        GameObject spBackground = Obj("SpBackground", null, null, false);
        spBackground.transform.position = new Vector3(0, 0, 10);

        // Prefabs, kept under an inactive holder.
        prefabs = Obj("Prefabs", null, null, false);
        // SliceLine, OutLine and the two food items are built before the shapes, because Shape
        // reads them from objects.
        Obj("SliceLine", prefabs, null, true, typeof(LineRenderer), typeof(LineManager));
        Obj("OutLine", prefabs, null, true, typeof(LineRenderer));
        FoodPiece("SpPlayerFoodItem", false);
        FoodPiece("PlayerFoodItem", true);
        GameObject tile = UI("Tile", prefabs, true, typeof(Image), typeof(ClickForColor));
        // The offline player, bot and giant are handed to SpManagement at the end. The giant has
        // three times the scale (30) and nine times the mass of the others.
        GameObject spPlayer = Shape("SpPlayer", "Player", false, 10, 1);
        GameObject spBot = Shape("SpBot", "Bot", false, 10, 1);
        GameObject spGiant = Shape("SpGiantBot", "Bot", false, 30, 9);
        spGiant.AddComponent<GiantDeathManager>();
        // Online prefabs are registered in PhotonNetwork.prefabs under these names.
        PhotonNetwork.prefabs["Player"] = Shape("Player", "Player", true, 10, 1);
        PhotonNetwork.prefabs["Bot"] = Shape("Bot", "Bot", true, 10, 1);
        GameObject foodItem = Square("Food", prefabs, null, true);
        // Twice the unit size on x and y.
        foodItem.transform.localScale = new Vector3(2, 2, 1);
        foodItem.AddComponent<PhotonView>();
        foodItem.AddComponent<FoodFunctions>();
        foodItem.AddComponent<FoodCollisions>();
        PhotonNetwork.prefabs["Food"] = foodItem;
        GameObject managerPrefab = Obj("BackgroundGameManager", prefabs, null, true, typeof(PhotonView), typeof(BackgroundGameManager));
        managerPrefab.GetComponent<BackgroundGameManager>().gameDuration = 120;
        PhotonNetwork.prefabs["BackgroundGameManager"] = managerPrefab;

        // Menu.
        GameObject outOfGame = UI("OutOfGameUI", null);
        var title = UI("Title", outOfGame, true, typeof(Text));
        title.GetComponent<Text>().text = "Slice the shapes!";
        title.AddComponent<TextBlink>().blinkInterval = 0.5f;
        GameObject actionMenu = UI("ActionMenu", outOfGame);
        // The money panel is its own root, not a child of OutOfGameUI, so it is shown and hidden
        // separately; the game buttons and the credits do so.
        GameObject moneyPanel = UI("MoneyPanel", null);
        UI("Money", moneyPanel, true, typeof(Text)).AddComponent<MoneySetter>();

        // The popups start inactive. NoConnectPopup holds the ReasonText whose Text is handed to
        // the network manager at the end.
        GameObject connecting = UI("ConnectingPopup", null, false);
        Label("Label", connecting, "ConnectingServer");
        GameObject noConnect = UI("NoConnectPopup", null, false);
        Label("Label", noConnect, "Could not connect to server:");
        GameObject reason = UI("ReasonText", noConnect, true, typeof(Text));
        Button("CloseNoConnect", noConnect, w => noConnect.SetActive(false), "Exit");
        GameObject leaving = UI("LeavingServerPopup", null, false);
        Label("Label", leaving, "Leaving server.");

        // The three objects that each game-mode button and the editor button hide before starting.
        GameObject[] menu = { outOfGame, moneyPanel, actionMenu };
        // The command's WORD goes straight to ConnectToPhoton; Endless, Giant and Edit pass it on
        // the same way.
        Button("Online", actionMenu, w => { Show(false, menu); connecting.SetActive(true); network.ConnectToPhoton(w); }, "Online");
        Button("Endless", actionMenu, w => { Show(false, menu); sp.StartEndless(w); }, "Endless");
        Button("Giant", actionMenu, w => { Show(false, menu); sp.StartGiant(w); }, "Giant");
        Button("WatchAd", actionMenu, w => ads.ShowRewardedAd(), "WatchAd");

        // Character slots, opened from the menu: the saved drawing is the tile.
        GameObject slots = UI("CharacterSlots", outOfGame, false);
        Button("Fight", actionMenu, w => slots.SetActive(true), "Fight");
        Button("CloseSlots", slots, w => slots.SetActive(false), "Exit");
        GameObject charConfirm = UI("CharConfirmPanel", null, false);
        var charPreview = charConfirm.AddComponent<CharacterProductPreview>();
        charPreview.purchaser = store;
        charPreview.priceText = UI("Price", charConfirm, true, typeof(Text)).GetComponent<Text>();
        // The purchase call comes before the panel is hidden.
        Button("Yes", charConfirm, w => { charPreview.BuyCurrentSelected(); charConfirm.SetActive(false); }, "Yes");
        Button("Cancel", charConfirm, w => charConfirm.SetActive(false), "Cancel");
        foreach (string charName in new[] { "test0", "test2", "test3" })
        {
            // Slots have no action, so they react to clicks only through their components' pointer
            // handlers.
            GameObject slot = Button(charName, slots, null);
            slot.AddComponent<IsSoldChecker>().charName = charName;
            // Only the first name skips CharacterIAPChecker, and only that slot has
            // setTilesOnEnable set.
            if (charName != "test0")
            {
                var checker = slot.AddComponent<CharacterIAPChecker>();
                checker.charName = charName;
                checker.CharConfirmPanel = charConfirm;
                checker.charProductPreview = charPreview;
            }
            var tiles = slot.AddComponent<ShadesTilesColorSetButton>();
            tiles.charName = charName;
            tiles.setTilesOnEnable = charName == "test0";
            UI("Price", slot, true, typeof(Text)).AddComponent<CharacterPriceSetter>().purchaser = store;
        }

        // Coin packs.
        GameObject packs = UI("CoinPacks", null, false);
        Button("Store", actionMenu, w => packs.SetActive(true), "Store");
        Button("ClosePacks", packs, w => packs.SetActive(false), "Exit");
        foreach (var (i, amount) in new[] { (0, "200"), (1, "800"), (2, "1500"), (3, "2000") })
        {
            // The foreach variable i is fresh on each iteration, so each button buys its own
            // "option0" to "option3". The current menu is set before the purchase starts.
            GameObject option = Button("Option" + i, packs, w => { purchaser.SetCurrentMenu(packs); purchaser.BuyConsumable("option" + i); });
            var preview = option.AddComponent<OptionPreviewSetter>();
            preview.optionName = "option" + i;
            preview.optionAmount = amount;
            preview.amountText = UI("Amount", option, true, typeof(Text)).GetComponent<Text>();
            preview.PriceText = UI("Price", option, true, typeof(Text)).GetComponent<Text>();
            preview.purchaser = purchaser;
        }

        // Settings.
        GameObject settings = UI("Settings", null, false);
        // Built with no label key, so it has no Label child; OpenCredits and the link buttons are
        // the same.
        Button("OpenSettings", actionMenu, w => settings.SetActive(true), null);
        Button("CloseSettings", settings, w => settings.SetActive(false), "Exit");
        Label("LanguageLabel", settings, "Language:");
        GameObject language = UI("LanguageDropdown", settings, true, typeof(Dropdown), typeof(ChangeLanguage));
        language.GetComponent<Dropdown>().options = new[] { "English", "Français", "日本語" };
        // WORD is the option index: "click LanguageDropdown 1" sets value 1 and passes 1 to
        // ChangeLang. With no word, int.Parse(null) throws and Program reports a bad command.
        actions[language] = w => { language.GetComponent<Dropdown>().value = int.Parse(w); language.GetComponent<ChangeLanguage>().ChangeLang(int.Parse(w)); };
        Label("AdsLabel", settings, "Ads frequency:");
        GameObject adsFrequency = UI("AdsDropdown", settings, true, typeof(Dropdown), typeof(ChangeAdsFrequency));
        adsFrequency.GetComponent<Dropdown>().options = new[] { "1", "2", "3", "5", "7", "0" };
        // The index selects from the options above, so WORD 3 shows "5". The index, not the
        // option's text, is passed to ChangeFreq.
        actions[adsFrequency] = w => { adsFrequency.GetComponent<Dropdown>().value = int.Parse(w); adsFrequency.GetComponent<ChangeAdsFrequency>().ChangeFreq(int.Parse(w)); };
        Label("VolumeLabel", settings, "Sounds volume:");
        GameObject volume = UI("VolumeSlider", settings, true, typeof(Slider), typeof(SetPrefs));
        // Parsed with the invariant culture, then set on the slider before SetSoundsVolume is
        // called.
        actions[volume] = w => { float v = float.Parse(w, CultureInfo.InvariantCulture); volume.GetComponent<Slider>().value = v; volume.GetComponent<SetPrefs>().SetSoundsVolume(v); };

        // Credits: hides the money panel while shown.
        GameObject credits = UI("Credits", null, false);
        credits.AddComponent<DisableMoneyPanel>().MoneyPanel = moneyPanel;
        Button("OpenCredits", actionMenu, w => credits.SetActive(true), null);
        // Closing reactivates the money panel explicitly.
        Button("CloseCredits", credits, w => { credits.SetActive(false); moneyPanel.SetActive(true); }, "Exit");
        Label("DevelopedBy", credits, "Developed by:");
        var browser = credits.AddComponent<BrowserOpen>();
        // The two link buttons pass fixed addresses to the shared BrowserOpen component.
        Button("DeveloperLink", credits, w => browser.OpenURL("https://example.com/developer"));
        Label("AssetsBy", credits, "Assets by:");
        Button("AssetsLink", credits, w => browser.OpenURL("https://example.com/assets"));

        // Online match UI.
        GameObject timerPanel = UI("TimerPanel", null, false);
        UI("TimerText", timerPanel, true, typeof(Text)).tag = "TimerText";
        GameObject winner = Label("WinnerText", null, "WINNER:");
        GameObject draw = Label("DrawText", null, "Draw!");
        GameObject plusFive = UI("PlusFiveText", null, true, typeof(Text));
        plusFive.GetComponent<Text>().text = "+5";
        GameObject timeup = Label("TimeupText", null, "Time's up!");
        // Label and UI build these texts active, so they are hidden together here.
        Show(false, winner, draw, plusFive, timeup);
        GameObject uirpcObj = UI("UIRPC", null, true, typeof(PhotonView));
        var uirpc = uirpcObj.AddComponent<UIRPC>();
        uirpc.Player1Text = UI("Player1Text", uirpcObj, true, typeof(Text));
        uirpc.Player2Text = UI("Player2Text", uirpcObj, true, typeof(Text));
        uirpc.Player3Text = UI("Player3Text", uirpcObj, true, typeof(Text));
        // One text per player, four in all, the same number as maxPlayerPerRoom set below.
        uirpc.Player4Text = UI("Player4Text", uirpcObj, true, typeof(Text));

        // In-game controls.
        GameObject dashButton = UI("DashButton", null, false, typeof(Image), typeof(Button));
        dashButton.tag = "DashButton";
        var dasher = dashButton.AddComponent<Dasher>();
        dasher.dashCooldown = 2;
        dasher.cooldownOverlayImage = UI("CooldownOverlay", dashButton, true, typeof(Image)).GetComponent<Image>();
        // The cooldown overlay starts empty, with a fill of 0.
        dasher.cooldownOverlayImage.fillAmount = 0;
        GameObject touchBase = UI("TouchBase", null);
        touchBase.tag = "TouchBase";
        // TouchBase is active but placed at (10000, 10000). It is 200 by 200, with a Joystick
        // child of 100 by 100.
        touchBase.transform.position = new Vector3(10000, 10000, 0);
        ((RectTransform)touchBase.transform).sizeDelta = new Vector2(200, 200);
        ((RectTransform)UI("Joystick", touchBase).transform).sizeDelta = new Vector2(100, 100);

        // Single-player panels.
        GameObject newHs = Label("NewHsPanel", null, "Best score");
        // Label builds it active, so it is hidden here.
        newHs.SetActive(false);
        GameObject endlessDeath = UI("EndlessDeathPanel", null, false);
        Label("YourScoreLabel", endlessDeath, "Your score: ");
        UI("YourScore", endlessDeath, true, typeof(Text)).AddComponent<YourScoreSetter>();
        Label("BestScoreLabel", endlessDeath, "Best score");
        UI("BestScore", endlessDeath, true, typeof(Text)).AddComponent<BestScoreSetter>().spManager = sp;
        // Replay hides both the death panel and the best-score panel before restarting.
        Button("Replay", endlessDeath, w => { Show(false, endlessDeath, newHs); sp.RestartEndless(); }, "Replay");
        Button("Quit", endlessDeath, w => sp.EndEndless(), "Quit");
        GameObject giantDeath = UI("GiantDeathPanel", null, false);
        GameObject win = Label("PlayerWinPanel", giantDeath, "WINNER:");
        GameObject lose = UI("PlayerLosePanel", giantDeath, true, typeof(Text));
        lose.GetComponent<Text>().text = "Game over";
        Show(false, win, lose);
        Button("Replay", giantDeath, w => { giantDeath.SetActive(false); sp.RestartGiant(); }, "Replay");
        Button("Quit", giantDeath, w => sp.EndGiant(), "Quit");
        GameObject upgraded = UI("BotsUpgraded", null, false, typeof(Text));
        upgraded.GetComponent<Text>().text = "Bots upgraded!";
        // Built with a null action so the entry can be set once its own GiantDeathManager exists;
        // the lambda captures that component.
        GameObject giantDebug = Button("GiantDebug", null, null);
        var giantDeathManager = giantDebug.AddComponent<GiantDeathManager>();
        actions[giantDebug] = w => giantDeathManager.GiantDeath();

        // Pixel editor and the store's palette.
        GameObject editUI = UI("EditUI", null, false);
        GameObject scrollView = UI("EditModeScrollView", editUI, true, typeof(ScrollRect));
        scrollView.tag = "EditModeScrollView";
        // PinchZoom receives the ScrollRect of its parent view.
        GameObject grid = UI("GridContainer", scrollView, true, typeof(GridLayoutGroup), typeof(PinchZoom));
        var pinch = grid.GetComponent<PinchZoom>();
        pinch.scroller = scrollView.GetComponent<ScrollRect>();
        pinch.perspectiveZoomSpeed = 0.01f;
        pinch.fullScreenThreshold = 1.1f;
        GameObject palette = UI("Palette", editUI);
        // White has no Button and no ColorIAPChecker, unlike the sixteen swatches. It is used as
        // both the starting and the white colour object.
        GameObject white = UI("White", palette, true, typeof(Image), typeof(Outline), typeof(ColorSetter));
        GameObject colorConfirm = UI("ColorConfirmPanel", null, false, typeof(Image));
        var colorPreview = colorConfirm.AddComponent<ProductPreview>();
        colorPreview.purchaser = store;
        colorPreview.priceText = UI("Price", colorConfirm, true, typeof(Text)).GetComponent<Text>();
        Button("Yes", colorConfirm, w => { colorPreview.BuyCurrentSelected(); colorConfirm.SetActive(false); }, "Yes");
        Button("Cancel", colorConfirm, w => colorConfirm.SetActive(false), "Cancel");
        // One padlock sprite is shared by every swatch's checker.
        var padlock = new Sprite { name = "Padlock" };
        // The names and rgb rows are parallel arrays, and both must hold at least 16 entries for
        // the loop.
        string[] colorNames = { "Black", "Red", "Green", "Blue", "Cyan", "Magenta", "Yellow", "Grey", "Orange", "Purple", "Pink", "Brown", "Navy", "Olive", "Teal", "Lime" };
        float[][] rgb = { new[] { 0f, 0, 0 }, new[] { 1f, 0, 0 }, new[] { 0f, 1, 0 }, new[] { 0f, 0, 1 }, new[] { 0f, 1, 1 }, new[] { 1f, 0, 1 }, new[] { 1f, 0.92f, 0.016f }, new[] { 0.5f, 0.5f, 0.5f },
            new[] { 1f, 0.5f, 0 }, new[] { 0.5f, 0, 0.5f }, new[] { 1f, 0.75f, 0.8f }, new[] { 0.6f, 0.3f, 0.1f }, new[] { 0f, 0, 0.5f }, new[] { 0.5f, 0.5f, 0 }, new[] { 0f, 0.5f, 0.5f }, new[] { 0.75f, 1, 0 } };
        for (int i = 0; i < 16; i++)
        {
            GameObject swatch = UI(colorNames[i], palette, true, typeof(Image), typeof(Button), typeof(Outline), typeof(ColorSetter));
            // Row i gives red, green and blue; row 1 (Red), for example, is (1, 0, 0).
            swatch.GetComponent<Image>().color = new Color(rgb[i][0], rgb[i][1], rgb[i][2]);
            var checker = swatch.AddComponent<ColorIAPChecker>();
            // Product names run from "unlock0" for Black to "unlock15" for Lime.
            checker.colorName = "unlock" + i;
            checker.padlock = padlock;
            checker.ColorConfirmPanel = colorConfirm;
            checker.colorProductPreview = colorPreview;
            UI("Price", swatch, true, typeof(Text)).AddComponent<PriceSetter>().purchaser = store;
        }
        var chosen = new Sprite { name = "Chosen" };
        tools.chosenSprite = chosen;
        tools.normalSprite = new Sprite { name = "Normal" };
        tools.pencilTool = Button("Pencil", editUI, w => { edit.ChangeTool("Pencil"); tools.ChoosePencil(); });
        tools.lineTool = Button("Line", editUI, w => { edit.ChangeTool("Line"); tools.ChooseLine(); });
        // Only the pencil starts with the chosen sprite; the line tool keeps its default.
        tools.pencilTool.GetComponent<Image>().sprite = chosen;
        Button("Undo", editUI, w => edit.Undo());
        Button("Redo", editUI, w => edit.Redo());
        Button("Clear", editUI, w => edit.ColorWhite(), "Clear");
        // "click Size 32" calls ResizeGrid(32). Without a word, int.Parse throws before anything
        // is resized.
        Button("Size", editUI, w => edit.ResizeGrid(int.Parse(w)), "Size");
        Button("Output", editUI, w => edit.OutputCurrent());
        UI("Field", editUI, true, typeof(InputField)).tag = "Field";
        // Reverses what Edit does: it leaves edit mode, hides EditUI and shows the three menu
        // objects again.
        Button("Done", editUI, w => { edit.LeaveEditMode(); editUI.SetActive(false); Show(true, menu); }, "Exit");
        Button("Edit", actionMenu, w => { Show(false, menu); editUI.SetActive(true); edit.StartEditMode(w); }, "Edit");

        // The managers' fields.
        edit.TilePrefab = tile;
        edit.GridContainer = grid;
        edit.currentColorObject = white;
        edit.whiteColorObject = white;
        sp.SpBot = spBot; sp.spGiantBot = spGiant; sp.SpPlayer = spPlayer; sp.SpBackground = spBackground;
        sp.DashButton = dashButton; sp.GameStuffContainer = stuff; sp.BotsContainer = bots; sp.PlayersContainer = players;
        sp.playerFoodCont = playerFood; sp.NewHsPanel = newHs; sp.EndlessDeathPanel = endlessDeath; sp.GiantDeathPanel = giantDeath;
        sp.PlayerLosePanel = lose; sp.PlayerWinPanel = win; sp.BotsUpgraded = upgraded;
        sp.MoneyPanel = moneyPanel; sp.OutOfGameUI = outOfGame; sp.ActionMenu = actionMenu;
        sp.botKaizenInterval = 20;
        // Each worst value has a delta value of the same name on the next line.
        sp.worstAttackDelay = 1; sp.worstSpawnDelay = 2; sp.worstDashCooldown = 4; sp.worstSpawnInterval = 6; sp.worstSpeed = 8; sp.worstBlurFactor = 0.3f;
        sp.deltaAttackDelay = 0.1f; sp.deltaSpawnDelay = 0.1f; sp.deltaDashCooldown = 0.3f; sp.deltaSpawnInterval = 0.5f; sp.deltaSpeed = 1; sp.deltaBlurFactor = 0.03f;
        network.numberOfBots = 3; network.maxPlayerPerRoom = 4;
        network.GameStuffContainer = stuff; network.UIScripts = uirpc; network.DashButton = dashButton;
        network.winnerText = winner; network.drawText = draw; network.plusFiveText = plusFive; network.timeupText = timeup;
        network.MoneyPanel = moneyPanel; network.ActionMenu = actionMenu; network.OutOfGameUI = outOfGame;
        network.NoConnectPopup = noConnect; network.ConnectingPopup = connecting; network.LeavingServerPopup = leaving;
        network.timerPanel = timerPanel; network.reasonText = reason.GetComponent<Text>();
        foodGeneration.foodContainer = food;
        foodGeneration.maxFood = 40;
        foodGeneration.spawnTimer = 0.5f;
        buttons.adsManager = ads; buttons.LeavingServerPopup = leaving; buttons.DashButton = dashButton;
        buttons.TimerPanel = timerPanel; buttons.ActionMenu = actionMenu; buttons.spManager = sp;
    }

    /// <summary>The active object of that name, or PARENT/INDEX for a child by index.</summary>
    public GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        // Only the first part is matched against active objects. A second part picks a child by
        // index, which need not be active itself, and any further parts are ignored. For example,
        // "CharacterSlots/1" is the first slot, "test0", since CloseSlots was parented first.
        GameObject go = Engine.ActiveObjects().FirstOrDefault(g => g.name == parts[0]);
        // A non-numeric index throws FormatException, which Program reports as a bad command.
        if (go != null && parts.Length > 1) go = go.transform.GetChild(int.Parse(parts[1])).gameObject;
        return go;
    }

    /// <summary>Pointer down, up and click on the object, then the action wired to it, unless its Button is off.</summary>
    public void Click(GameObject go, string word)
    {
        // One event object is shared by all three calls.
        var data = new PointerEventData();
        foreach (var h in Handlers<IPointerDownHandler>(go)) h.OnPointerDown(data);
        foreach (var h in Handlers<IPointerUpHandler>(go)) h.OnPointerUp(data);
        foreach (var h in Handlers<IPointerClickHandler>(go)) h.OnPointerClick(data);
        // Selectable covers Button and the other UI controls. Objects without one always run their
        // action.
        var button = go.GetComponent<Selectable>();
        // The action runs after the pointer handlers. A non-interactable Selectable blocks only
        // the action, not the pointer events.
        if ((button == null || button.interactable) && actions.TryGetValue(go, out Action<string> action)) action(word);
    }

    /// <summary>Pointer down on the first, enter on each next, up on the last.</summary>
    public void Drag(GameObject[] path)
    {
        var data = new PointerEventData { dragging = true };
        // A one-object path gets pointer down and then up on the same object, with no enter.
        foreach (var h in Handlers<IPointerDownHandler>(path[0])) h.OnPointerDown(data);
        foreach (GameObject go in path.Skip(1))
            foreach (var h in Handlers<IPointerEnterHandler>(go)) h.OnPointerEnter(data);
        // No click event is sent, unlike in Click.
        foreach (var h in Handlers<IPointerUpHandler>(path[path.Length - 1])) h.OnPointerUp(data);
    }

    /// <summary>
    /// Components that are not Behaviours have no enabled flag and are always included.
    /// </summary>
    static List<T> Handlers<T>(GameObject go) where T : class =>
        go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.enabled).ToList();
}
