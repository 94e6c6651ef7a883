/*
 * Drives the in-game computer and its apps end to end inside a newly started game scene, building
 * each window's UI parts by hand before the window wakes. Helpers create objects inactive, fill
 * their fields, then activate or Show them, so each component's Awake and OnEnable see a complete
 * set of references. Tests then act through the same entry points the player uses: icon clicks,
 * button OnClick, quantity fields, events sent with EventHandler and simulated chat client calls.
 * They check cash, inventories, saved values and UI text. Several tests save with ASS.AutoSave and
 * read the save back, either directly or by restarting the scene from the same save path.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using almost;
using Opsive.UltimateCharacterController.Camera;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;
using UnityEngine.UI;
using TwitchLib.Client.Models;
using Xunit;
using EventHandler = Opsive.Shared.Events.EventHandler;

// Jobs 34–42: the in-game computer (HighOS) and its apps.
public class ComputerTests
{
    // The PC as the game scene holds it: a Computer on a BO, the HighOS canvas (login, desktop, crash screen)
    // behind a PCMonitor, the virtual mouse, and a camera controller the player's LookAtObject turns.
    class PC { public Computer computer; public HighOS os; public LoginScreen login; public AppIcon[] icons => os.desktop.GetComponentsInChildren<AppIcon>(); }

    /// <summary>
    /// Each UI object gets a RectTransform from the start and is set active or inactive before the
    /// component is added, so a component on an inactive object does not run Awake until something
    /// activates it; with a null parent the object is a scene root, which is how row and icon
    /// prefabs are made here.
    /// </summary>
    static T UI<T>(string name, Transform parent, bool active = true) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(active);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Builds the whole PC in dependency order: the player's health and LookAtObject ability and a
    /// camera controller bound to the player, then the HighOS canvas kept inactive while every
    /// field is set, then the computer object last. The returned PC is idle until Interact with the
    /// player boots it.
    /// </summary>
    static PC MakePC(GameWorld w, string pass, params App[] apps)
    {
        w.player.AddComponent<CharacterHealth>();
        w.player.GetComponent<UltimateCharacterLocomotion>().AddAbility<LookAtObject>();
        var cam = new GameObject("CameraController");
        cam.AddComponent<CameraControllerHandler>();
        cam.AddComponent<CameraController>().Character = w.player;
        // The virtual mouse is given a mouse component of its own, on a separate object.
        new GameObject("VirtualMouse").AddComponent<VirtualMouse>().mouse = new GameObject("Mouse").AddComponent<Rewired.Components.PlayerMouse>();

        // The canvas stays inactive until the computer boots it; Job34 checks it is active after
        // booting and inactive again after Esc.
        var canvas = new GameObject("HighOS", typeof(RectTransform));
        canvas.SetActive(false);
        var os = canvas.AddComponent<HighOS>();
        os.cg = canvas.AddComponent<CanvasGroup>();
        os.screenPanel = (RectTransform)canvas.transform;
        // Single throws unless the game settings hold exactly one Vsync entry, so a missing or
        // duplicated asset fails here rather than later inside HighOS.
        os.vSync = w.game.GetComponent<GameSettingManager>().gameSettings.settings.Single(s => s.settingType == Setting.Type.Vsync); // the game's Vsync asset
        // The crash screen starts hidden; the rules test expects it to appear when a locked app's
        // icon is clicked.
        os.crashScreen = UI<CrashScreen>("Crash", canvas.transform, false);
        os.crashScreen.crashText = UI<Text>("Text", os.crashScreen.transform);
        // The login screen is assigned to HighOS's loginButton field and also returned as
        // PC.login; it starts hidden, and BootToLogin waits for the boot to show it.
        var login = os.loginButton = UI<LoginScreen>("Login", canvas.transform, false);
        login.loginText = UI<Text>("Text", login.transform);
        login.loaderImage = UI<Image>("Loader", login.transform);
        login.passInput = UI<InputField>("Pass", login.transform);
        login.loginButton = new GameObject("Button");
        // The password to type is whatever MakePC was given; BootToLogin always passes the same
        // string, and the tests type either it or a different one.
        login.password = login.gameObject.AddComponent<PasswordChecker>();
        login.password.pass = pass;
        login.blurMat = new Material((Shader)null);
        login.cg = login.gameObject.AddComponent<CanvasGroup>();
        // Desktop is created inactive so its apps, icon parent, background and icon prefab are all
        // in place before it wakes at the SetActive(true) below.
        var desktop = os.desktop = UI<Desktop>("Desktop", canvas.transform, false);
        desktop.apps = apps;
        desktop.iconParent = desktop.transform;
        desktop.background = UI<Image>("Background", desktop.transform);
        // The icon prefab is an active root object outside the canvas. Icons made from it under
        // iconParent are what PC.icons finds, and each is matched back to its app through
        // AppIcon.app.
        var icon = UI<AppIcon>("IconPrefab", null);
        icon.icon = icon.gameObject.AddComponent<Image>();
        icon.appName = icon.gameObject.AddComponent<Text>();
        desktop.iconPrefab = icon.gameObject;
        // Each app window is moved under the desktop and stays inactive until an icon opens it.
        foreach (var app in apps) app.transform.SetParent(desktop.transform);
        desktop.gameObject.SetActive(true);
        // A PCMonitor pointing at this HighOS is placed in the scene as a separate object.
        new GameObject("PCMonitor").AddComponent<PCMonitor>().highOS = os;

        var pc = MakeComputer(w);
        // Both the look and screen transforms are the camera controller's own transform, and a
        // boot speed of 1 is used.
        pc.lookTransform = pc.screenTransform = cam.transform;
        pc.bootSpeed = 1f;
        return new PC { computer = pc, os = os, login = login };
    }

    // A computer placed in the player's shop.
    static Computer MakeComputer(GameWorld w)
    {
        // The computer sits on a BO whose shop is the player's home shop, and Computer.parentBO
        // points back at that same BO.
        var bo = new GameObject("Computer").AddComponent<BO>();
        bo.shop = w.Home;
        var pc = bo.gameObject.AddComponent<Computer>();
        pc.parentBO = bo;
        return pc;
    }

    // An app window as the desktop holds it: hidden until its icon opens it.
    static App MakeApp(string name, int unlockLevel) => MakeApp<App>(name, unlockLevel);
    /// <summary>
    /// Apps are created inactive with no parent; the caller either moves them under a desktop or
    /// opens them with Show. unockLevel is the level the app needs: 0 opens for a new player, and
    /// Job34 uses 5 for an app the player cannot open yet.
    /// </summary>
    static A MakeApp<A>(string name, int unlockLevel) where A : App
    {
        var app = UI<A>(name, null, false);
        app.appName = name;
        app.unockLevel = unlockLevel;
        app.appNameText = UI<Text>("Title", app.transform);
        app.appIconImage = UI<Image>("Icon", app.transform);
        return app;
    }


    // An app as the desktop holds it (App and its logic on one window) on a HighOS whose session is the player's;
    // `fields` fills the logic's UI parts before the window first wakes; Show opens it as its icon does.
    static T OpenApp<T>(GameWorld w, System.Action<T> fields = null) where T : AppLogic
    {
        // The window is named after the logic type and has unlock level 0, so opening it is never
        // refused for level.
        var app = MakeApp(typeof(T).Name, 0);
        // The logic is added while the window is still inactive, so its Awake waits until Show
        // activates the window, after `fields` has filled its parts.
        var logic = app.gameObject.AddComponent<T>();
        fields?.Invoke(logic);
        // A fresh HighOS with only the player as its character and a new shop computer as its PC,
        // separate from any canvas MakePC builds.
        var os = new GameObject("HighOS").AddComponent<HighOS>();
        os.m_Character = w.player;
        os.m_PC = MakeComputer(w);
        app.Show(os);
        return logic;
    }

    // A list (a ListAdapter) under the window, with its row prefab H.
    static T Rows<T, H>(Component parent) where T : Component where H : Component
    {
        var list = UI<T>(typeof(T).Name, parent.transform);
        // dynamic is used because T is only constrained to Component, so content and holderPrefab
        // are bound at run time; a T without those members throws here.
        dynamic adapter = list;
        // Rows are laid out directly in the list's own RectTransform, and the row prefab is a
        // separate active root object that the adapter copies.
        adapter.content = (RectTransform)list.transform;
        adapter.holderPrefab = UI<H>(typeof(H).Name, null).gameObject;
        return list;
    }

    /// <summary>
    /// Makes n children named after the type plus an index, 0 to n-1, in that order. Callers index
    /// into the array by position, as buttons[0] or settings[4]; n of 0 gives an empty array.
    /// </summary>
    static T[] Many<T>(int n, Component parent) where T : Component => Enumerable.Range(0, n).Select(i => UI<T>(typeof(T).Name + i, parent.transform)).ToArray();

    static MarketNotificationV3 Notice(Component parent)
    {
        // A market notification with its text; the dumpster, upgrades, market checkout and Twitch
        // windows each get one.
        var notice = UI<MarketNotificationV3>("Notification", parent.transform);
        notice.text = UI<Text>("Text", notice.transform);
        return notice;
    }

    static L List<L>(Component parent) where L : InventoryContainerUI
    {
        // Inventory lists share the InventoryItemHolder row, whose preview Image sits on the
        // prefab root itself.
        var list = Rows<L, InventoryItemHolder>(parent);
        list.holderPrefab.GetComponent<InventoryItemHolder>().preview = list.holderPrefab.AddComponent<Image>();
        return list;
    }

    static void InventoryUI(InventoryApp app)
    {
        // Primary holds the stock that is listed and searched, and secondary is a second list;
        // MarketUI later replaces both row prefabs with market and cart rows.
        app.primary = List<SortableInventoryUI>(app);
        app.secondary = List<InventoryContainerUI>(app);
        app.searchSortUI = UI<InventorySearchSortUI>("SearchSort", app.transform);
        // The search field is a child of the window, next to the sort UI rather than under it;
        // InventoryWithPopup puts a sort button under the sort UI.
        app.searchSortUI.searchField = UI<InventorySearchField>("Search", app.transform);
    }

    // The market window: the catalogue and cart lists with their rows, the checkout panel and the order history.
    static void MarketUI(MarketApp a)
    {
        // Starts from the plain inventory window, then swaps in the market's own row prefabs.
        InventoryUI(a);
        var row = UI<IIHMarket>("MarketRow", null);
        // One Image and one Text stand in for several fields each: preview and favourite share an
        // Image, and name, description and price share a Text, so only the last value written to
        // it can be read back.
        row.preview = row.favoriteImage = row.gameObject.AddComponent<Image>();
        row.itemName = row.description = row.price = UI<Text>("Text", row.transform);
        row.values = UI<ValueListUI>("Values", row.transform);
        row.lockedImage = UI<Image>("Locked", row.transform).gameObject;
        row.buyButton = UI<InventoryItemActionButton>("Buy", row.transform);
        a.primary.holderPrefab = row.gameObject;
        var cartRow = UI<IIHCart>("CartRow", null);
        cartRow.preview = cartRow.gameObject.AddComponent<Image>();
        cartRow.price = UI<Text>("Price", cartRow.transform);
        cartRow.quantityInput = UI<InputField>("Quantity", cartRow.transform);
        // Cart rows get three action buttons; Job35 clicks buttons[1] as the "+" that raises the
        // quantity by one.
        cartRow.buttons = Many<InventoryItemActionButton>(3, cartRow);
        a.secondary.holderPrefab = cartRow.gameObject;
        // Balance and order title share one Text.
        a.accBalance = a.orderTitle = UI<Text>("Title", a.transform);
        a.history = List<InventoryContainerUI>(a);
        a.historyContainer = UI<InventoryContainer>("History", a.transform);
        // The order history list uses its own adapter and row type, unlike the inventory-style
        // lists above.
        a.historyList = Rows<OrderHistoryList, OrderHistoryHolder>(a);
        var d = a.orderDetails = UI<MarketOrderDetailsUI>("Checkout", a.transform);
        d.subtotalText = d.shippingText = d.destinationText = d.totalText = UI<Text>("Text", d.transform);
        d.shipLogo = UI<Image>("Logo", d.transform);
        // The checkout gets two buttons; Job35 places the order with buttons[0].
        d.buttons = Many<InventoryItemActionButton>(2, d);
        // The shipping and destination detail panels start hidden.
        d.shippingDetails = UI<MarketShippingDetailsUI>("Shipping", d.transform, false);
        d.destinationDetails = UI<MarketDestinationDetailsUI>("Destination", d.transform, false);
        d.notification = Notice(d);
    }

    // A pie chart with its legend, empty until given data.
    static PieChartUI Pie(Component parent)
    {
        var pie = UI<PieChartUI>("Pie", parent.transform);
        // The chart draws into the Pie object's own RectTransform, and the legend list is its
        // child.
        pie.chart = pie.gameObject.AddComponent<PieChart>();
        pie.chart.container = (RectTransform)pie.transform;
        pie.list = UI<ChartDataList>("Legend", pie.transform);
        return pie;
    }

    /// <summary>
    /// Advances game time by at least `seconds` from now in 0.5-second steps, so staff pay and
    /// plant timers see time pass; it returns on the first step at or past the end time.
    /// </summary>
    static void Run(float seconds) { float end = Time.time + seconds; Engine.RunUntil(() => Time.time >= end, 0.5f); }

    static PC BootToLogin(GameWorld w, params App[] apps)
    {
        // Every BootToLogin PC uses the same password, which Job34 types correctly and the rules
        // test types wrong.
        var pc = MakePC(w, "420", apps);
        // Interacting with the computer starts the boot. The wait ends when the login screen shows
        // or Time.time passes 5, which is an absolute time rather than a span.
        pc.computer.Interact(w.player);
        Engine.RunUntil(() => pc.login.gameObject.activeSelf || Time.time > 5f);
        return pc;
    }

    [Fact]
    public void Job34_BootAndLogIn_OpensAnUnlockedApp()
    {
        GameScenes.Fresh();
        var w = GameScenes.StartAndWait();
        var notes = MakeApp("Notes", 0);
        var pc = BootToLogin(w, notes);
        Assert.True(pc.os.gameObject.activeSelf);

        // Typing the password and calling TryLogin does what the login button would.
        pc.login.passInput.text = "420";
        pc.login.TryLogin();
        // Half a second into the loading bar, Return is held for 0.1 s and then released; the
        // later Blur check of 0 shows that only one login completed.
        Engine.Step(0.5f);
        Input.SetKey(KeyCode.Return, true); // Return again while the loading bar plays: no second login
        Engine.Step(0.1f);
        Input.SetKey(KeyCode.Return, false);
        // The timeout caps here and below (20, 30, 40) are absolute Time.time values that grow
        // through the test, not spans per wait.
        Engine.RunUntil(() => !pc.login.gameObject.activeSelf || Time.time > 20f);
        Assert.False(pc.login.gameObject.activeSelf);
        Engine.Step(0.1f);
        Assert.Equal(0f, pc.login.Blur); // cleared: no second boot completion still tweening it

        // Single both finds the icon made for the notes app and checks that the desktop made
        // exactly one for it.
        var icon = pc.icons.Single(i => i.app == notes);
        // OnPointerUp with null event data is how a click on the icon opens its app.
        icon.OnPointerUp(null);
        Assert.True(notes.gameObject.activeSelf);
        ((RectTransform)notes.transform).anchoredPosition = new Vector2(30, 40);
        // Hide saves the window's anchored position (30, 40) under the app's name and POS.
        // ASS.Load reads it back once the window has closed.
        notes.Hide();
        Engine.RunUntil(() => !notes.gameObject.activeSelf || Time.time > 30f);
        Assert.Equal(new Vector2(30, 40), ASS.Load<Vector2>("Notes", "POS"));

        Input.SetKey(KeyCode.Escape, true); // Esc shuts the PC down
        Engine.RunUntil(() => !pc.os.gameObject.activeSelf || Time.time > 40f);
        Assert.False(pc.os.gameObject.activeSelf);
    }

    [Fact]
    public void Job34_Rules_WrongPasswordAndLockedAppAreRefused()
    {
        GameScenes.Fresh();
        var w = GameScenes.StartAndWait();
        // Unlock level 5 is above the level of the newly started player, as the refusal below
        // shows.
        var locked = MakeApp("Staff", 5);
        var pc = BootToLogin(w, locked);

        // A password one digit off from the one BootToLogin sets.
        pc.login.passInput.text = "421";
        pc.login.TryLogin();
        // Three seconds let the attempt finish; the login screen stays up and shows the
        // wrong-password text.
        Engine.Step(3f);
        Assert.True(pc.login.gameObject.activeSelf);
        Assert.Equal("WRONG PASSWORD! TRY AGAIN!", pc.login.loginText.text);

        // The desktop has exactly one icon, the locked app's. Clicking it leaves the window closed
        // and shows the crash screen instead.
        pc.icons.Single().OnPointerUp(null);
        Engine.Step(1f);
        Assert.False(locked.gameObject.activeSelf);
        Assert.True(pc.os.crashScreen.gameObject.activeSelf);
    }

    [Fact]
    public void Job36_InventoryApp_MovesSellsDisposesAndSearches()
    {
        GameScenes.Fresh();
        var w = GameScenes.StartAndWait();
        // Two stacks in the home shop: five buds at quality 80 and three seeds at quality 50.
        var shop = w.Home.shopInventory;
        shop.Add(w.bud, 80, 5);
        shop.Add(w.seed, 50, 3);
        // The inventory window opens on a fresh HighOS, with InventoryUI filling its lists first.
        var app = OpenApp<InventoryApp>(w, InventoryUI);
        // First(item, quality) picks the bud stack at quality 80, and every event below acts on
        // that same stack.
        var bud = shop.First(w.bud, 80);

        // Events sent to the window's object run its handlers directly. Moving 2 of the 5 buds
        // puts 2 into the player's inventory and leaves 3.
        EventHandler.ExecuteEvent(app.gameObject, "MoveItem", bud, 2);
        Assert.Equal(2, w.player.GetComponent<PlayerInventory>().Quantity(w.bud, 80));
        int cash = w.main.Cash;
        // Selling 1 of the remaining 3 pays 8, which is the bud's $10 at quality 80%, and leaves
        // 2.
        EventHandler.ExecuteEvent(app.gameObject, "SellItem", bud, 1);
        Assert.Equal(cash + 8, w.main.Cash); // quality 80% of the bud's $10
        // Disposing the last 2 leaves none of the bud, and the emptied stack is gone from the
        // shop's list rather than kept at zero.
        EventHandler.ExecuteEvent(app.gameObject, "DisposeItem", bud, 2);
        Assert.Equal(0, shop.Quantity(w.bud));
        Assert.DoesNotContain(bud, shop.inventory);

        // The search text "SEE" leaves only the seed stack in the primary list's data.
        EventHandler.ExecuteEvent(app.gameObject, "OnSearchInventory", "SEE");
        Assert.Equal(new[] { w.seed }, app.primary.Data.Select(i => i.Item));
    }

    [Fact]
    public void Job40_DumpsterApp_SellTheJunk_PaysAndRemovesIt()
    {
        GameScenes.Fresh();
        var w = GameScenes.StartAndWait();
        // The seed gets a new parent category with an empty subcategory list before its five units
        // are stocked at quality 80.
        var junk = ScriptableObject.CreateInstance<ParentCategory>();
        junk.subCategories = new List<Category>();
        w.seed.parentCategory = junk;
        w.Home.shopInventory.Add(w.seed, 80, 5);
        // The dumpster window's parts are built in the callback, before the window wakes.
        var app = OpenApp<DumpsterApp>(w, d =>
        {
            InventoryUI(d);
            d.accBalance = UI<Text>("Balance", d.transform);
            d.notification = Notice(d);
            var details = d.dumpsterDetails = UI<DumpsterDetails>("Details", d.transform);
            details.main = details.gameObject;
            details.quantityInput = UI<InputField>("Quantity", details.transform);
            details.quantityInput.onValueChanged.AddListener(details.OnTextValueChanged); // as the prefab wires it
            details.preview = UI<Image>("Preview", details.transform);
            details.priceText = UI<Text>("Price", details.transform);
            details.buttons = Many<InventoryItemActionButton>(3, details);
        });
        // A row is built by hand for the seed stack; sending OnClickedDI with it fills the details
        // panel as clicking that row would.
        var row = UI<DumpsterItemHolder>("Row", null);
        row.item = w.Home.shopInventory.First(w.seed, 80);
        EventHandler.ExecuteEvent(app.gameObject, "OnClickedDI", row);
        var quantity = app.dumpsterDetails.quantityInput;
        quantity.text = ""; // cleared to type another quantity: both left as they are
        // With all 5 seeds the price reads $10, and the empty quantity leaves both the text and
        // the price as they were.
        Assert.Equal(("", "$10"), (quantity.text, app.dumpsterDetails.priceText.text));
        quantity.text = "2";
        // Two seeds price at $4, which is $2 each, the same rate as 5 for $10.
        Assert.Equal("$4", app.dumpsterDetails.priceText.text);
        quantity.text = "5";
        int cash = w.main.Cash;

        // With the quantity back at 5, buttons[2] sells the whole stack: cash rises by 10 and the
        // shop has no seed left.
        app.dumpsterDetails.buttons[2].OnClick();
        Assert.Equal(cash + 10, w.main.Cash);
        Assert.Equal(0, w.Home.shopInventory.Quantity(w.seed));
    }

    [Fact]
    public void Job39_StatsApp_RenamedShopIsSavedOnClose()
    {
        GameScenes.Fresh();
        var w = GameScenes.StartAndWait();
        // The player's shop tracker names the home shop as current before the stats window opens.
        w.player.GetComponent<ShopTracker>().currentShop = w.Home;
        // The stats sections get empty data lists and no upgrade sections, so they open with
        // nothing to show.
        var stats = OpenApp<StatsApp>(w, a =>
        {
            a.shopName = UI<InputField>("Name", a.transform);
            a.customers = UI<CustomersSection>("Customers", a.transform);
            a.customers.pieChart = Pie(a);
            a.customers.customerData = new List<ChartData>();
            a.shopStats = UI<ShopStatsSection>("Stats", a.transform);
            a.shopStats.stats = new List<ShopStat>();
            a.expenses = UI<StatListSection>("Expenses", a.transform);
            a.expenses.data = new List<StatData>();
            a.upgradeSections = new ShopUpgradeSection[0];
        });
        // On opening, the name field shows the shop's current name.
        Assert.Equal(w.Home.ShopName, stats.shopName.text);

        stats.shopName.text = "Green Room";
        // The renamed text is saved when the window hides. Half a second later the save holds it
        // under the shop's ID and shopN.
        stats.app.Hide();
        Engine.Step(0.5f);
        Assert.Equal("Green Room", ASS.Load(w.Home.shopID, "shopN", ""));
    }

    [Fact]
    public void Job38_UpgradesApp_BuyUpgrade_PaysAndPutsItInUse_AlsoAfterARestart()
    {
        // Fresh returns the save path, so the scene can be restarted from that same save at the
        // end.
        var path = GameScenes.Fresh();
        var w = GameScenes.StartAndWait();
        var structure = w.Home.structureController;
        // The offer bought below is the first entry in the structure's available upgrades.
        var offer = structure.availableUpgrades.inventory[0];
        var sign = (UpgradeItem)offer.Item; // $100
        // An UpgradeBase for the sign is registered with the structure controller. Buying the sign
        // is expected to bind it to that controller.
        var look = new GameObject("SignUpgrade").AddComponent<UpgradeBase>();
        look.upgradeItem = sign;
        structure.upgradeObjects.Add(look);
        var app = OpenApp<UpgradesApp>(w, a =>
        {
            InventoryUI(a);
            a.notification = Notice(a);
            a.shopName = UI<InputField>("Name", a.transform);
            a.pieChart = Pie(a);
            a.valueAdapter = UI<ShopValueAdapter>("Values", a.transform);
            a.accBalance = UI<Text>("Balance", a.transform);
        });

        // $99 is one short of $100, so the purchase is refused: cash is unchanged and the upgrade
        // is not in use.
        w.main.Cash = 99;
        EventHandler.ExecuteEvent(app.gameObject, "BuyUpgrade", offer);
        Assert.Equal(99, w.main.Cash);
        Assert.False(structure.upgradeInventory.IsUpgradeInUse(sign));

        // With $150 the same offer goes through, leaving 150 - 100 = 50. The upgrade is in use,
        // and the registered UpgradeBase now points at this structure controller.
        w.main.Cash = 150;
        EventHandler.ExecuteEvent(app.gameObject, "BuyUpgrade", offer);
        Assert.Equal(50, w.main.Cash);
        Assert.True(structure.upgradeInventory.IsUpgradeInUse(sign));
        Assert.Same(structure, look.shopController);
        // AutoSave writes the purchase into the save at path.
        ASS.AutoSave();

        // Restarting from the same path loads a new scene. There, the first item of the upgrade
        // database is in use, which the test expects to be the sign bought before.
        GameScenes.Fresh(path);
        var loaded = GameScenes.StartAndWait().Home.structureController;
        Assert.True(loaded.upgradeInventory.IsUpgradeInUse(loaded.upgradeDB.GetAllItems()[0]));
    }

    [Fact]
    public void Job41_TV_TurnsOnOffBrowsesAndSavesItsState()
    {
        GameScenes.Fresh();
        var w = GameScenes.StartAndWait();
        // The TV is built inactive, so TVObject, its collider, canvas, web view and hidden search
        // bar are all set before it wakes at SetActive(true).
        var go = new GameObject("TV");
        go.SetActive(false);
        var tv = go.AddComponent<TVObject>();
        go.AddComponent<BoxCollider>();
        tv.canvas = UI<Canvas>("Canvas", go.transform);
        tv.webViewPrefab = UI<Vuplex.WebView.CanvasWebViewPrefab>("WebView", tv.canvas.transform);
        tv.webViewPrefab.InitialUrl = "about:blank";
        var bar = UI<TVSearchBar>("SearchBar", go.transform, false);
        bar.webViewPrefab = tv.webViewPrefab;
        tv.searchBar = bar.gameObject;
        go.SetActive(true);
        // The place and pickup events are given before Init and PlaceObject. Those calls place the
        // TV in the home shop as a one-unit item at quality 100.
        tv.OnPlace = new ObjectPlaceEvent(); tv.OnPickup = new ObjectPickupEvent();
        var item = ScriptableObject.CreateInstance<ShopItem>();
        item.itemName = "TV";
        tv.Init(w.Home, new InventoryItem(item, 1, 100), null);
        tv.PlaceObject(null);
        // After a second in place the TV counts as on. The first turn action switches it off and
        // hides the canvas, and the second turns it back on.
        Engine.Step(1f);
        var turn = ScriptableObject.CreateInstance<ActionTurnOnTV>();

        Assert.True(turn.IsAvailable(w.player, tv));
        turn.StartAction(w.player, tv);
        Assert.False(tv.IsOn);
        Assert.False(tv.canvas.gameObject.activeSelf);
        turn.StartAction(w.player, tv);
        Assert.True(tv.canvas.gameObject.activeSelf);

        // The search bar is shown, and LoadYoutube points the web view at the site's address.
        bar.gameObject.SetActive(true);
        bar.LoadYoutube();
        Assert.Equal("www.youtube.com", tv.webViewPrefab.WebView.Url);
        // OnPreSave writes the TV's state into its save data; the payload read back holds both the
        // on flag and the last address.
        tv.OnPreSave();
        var saved = tv.Data.GetPayload<TVData>();
        Assert.True(saved.isOn);
        Assert.Equal("www.youtube.com", saved.lastUrl);

        // A billboard with one advert and no renderers. After a short step, interacting opens the
        // advert's address, which Application.LastOpenedUrl reports.
        var board = new GameObject("Billboard").AddComponent<BillboardObject>();
        board.adsContainer = ScriptableObject.CreateInstance<AdsContainer>();
        board.adsContainer.ads = new List<Advert> { new Advert { url = "https://ads.example/weed" } };
        board.renderers = new Renderer[0];
        Engine.Step(0.1f);
        board.Interact(w.player);
        Assert.Equal("https://ads.example/weed", Application.LastOpenedUrl);
    }

    [Fact]
    public void Job42_Twitch_ConnectsAndChatCommandsAndSubsReachTheGame()
    {
        GameScenes.Fresh();
        var w = GameScenes.StartAndWait();
        // A Bounce feature, triggered by the chat command "bounce", calls TwitchCommands.Bounce.
        // The manager holds the feature, and the Twitcher loads its settings with subscriber
        // spawning on.
        var commands = new GameObject("TwitchCommands").AddComponent<TwitchCommands>();
        var bounce = new TwitchConnect.Feature { name = "Bounce" };
        bounce.triggers.Add(new TwitchConnect.Trigger_ChatCommand { command = "bounce" });
        bounce.callback.AddListener(commands.Bounce);
        var manager = new GameObject("TwitchManager").AddComponent<TwitchConnect.TwitchManager>();
        manager.features.Add(bounce);
        var twitcher = new GameObject("Twitcher").AddComponent<Twitcher>();
        // The Twitcher's bot list comes from a text asset holding a single name.
        twitcher.botNames = new TextAsset("Nightbot");
        twitcher.settings.spawnSubscribers = true;
        twitcher.OnLoaded();

        // The Twitch window is built by hand: an auth panel, seven setting toggles, and a
        // permission list. Each permission row has a name, command, description, an enable toggle
        // and five permission toggles.
        var app = MakeApp<TwitchApp>("Twitch", 0);
        app.notification = Notice(app);
        var auth = app.auth = UI<TwitchAuth>("Auth", app.transform, false);
        auth.description = auth.oauthPanel = auth.oauthDescription = new GameObject("Panel");
        auth.username = UI<InputField>("User", auth.transform);
        auth.oauthStatus = auth.connectButtonText = UI<Text>("Status", auth.transform);
        auth.connectionStatus = UI<Text>("Connection", auth.transform);
        auth.connectButton = UI<Button>("Connect", auth.transform);
        auth.settings = UI<TwitchSettingsPanel>("Settings", auth.transform);
        auth.settings.settings = Many<Toggle>(7, auth);
        var perms = auth.permissions = Rows<TwitchPermissionList, TwitchPermissionHolder>(auth);
        var row = perms.holderPrefab.GetComponent<TwitchPermissionHolder>();
        row.featureName = row.featureCommand = row.featureDesc = UI<Text>("Text", row.transform);
        row.enabledToggle = UI<Toggle>("On", row.transform);
        row.pToggles = Many<Toggle>(5, row);
        var os = new GameObject("HighOS").AddComponent<HighOS>();
        os.m_Character = w.player;
        // The stored token is written and saved before the window opens.
        Secrets.client_oauth_token = "oauth:token";
        Secrets.SaveSecrets();
        // Show opens the window on a HighOS with only the player as its character.
        app.Show(os);

        auth.username.text = "StreamerBob";
        // Connect gives the client the typed name in lower case as its username.
        auth.Connect();
        var client = manager.client;
        Assert.Equal("streamerbob", client.ConnectionCredentials.TwitchUsername);
        // Once the simulated client reports connected, the status reads CONNECTED and a message
        // naming the #bounce command has been sent to chat.
        client.SimulateConnected("streamerbob");
        Assert.Equal("CONNECTED", auth.connectionStatus.text);
        Assert.Contains(client.SentMessages, m => m.message.Contains("#bounce"));

        int bounces = 0, newSub = 0;
        TwitchLog log = null;
        // The handlers record what chat and subscriptions trigger: a count of BounceBalls calls,
        // the new subscriber's ID and the last logged Twitch event.
        EventHandler.RegisterEvent("BounceBalls", () => bounces++);
        EventHandler.RegisterEvent<int>("OnNewSub", id => newSub = id);
        EventHandler.RegisterEvent<TwitchLog>("LogTwitchEvent", l => log = l);
        // A plain viewer's "#bounce" runs Bounce once, which raises BounceBalls.
        client.SimulateMessageReceived(new ChatMessage { UserId = "7", Username = "viewer7", Message = "#bounce" });
        Assert.Equal(1, bounces);
        // A new subscriber with user ID "8" raises OnNewSub with 8 and is logged with the display
        // name upper-cased.
        client.SimulateNewSubscriber(new Subscriber { UserId = "8", DisplayName = "Sub8", Channel = "streamerbob" });
        Assert.Equal(8, newSub);
        Assert.Equal("SUB8", log.username);

        // Bounce for subscribers only, set on its row and saved.
        var holder = perms.holders.Cast<TwitchPermissionHolder>().Single();
        // Turning off viewer, VIP, moderator and broadcaster leaves subscribers as the only group
        // allowed, and SavePermissions stores that.
        holder.OnViewer(false); holder.OnVIP(false); holder.OnMod(false); holder.OnBroadcaster(false);
        auth.SavePermissions();
        // A non-subscriber is now refused with a "Sorry" message naming them, and the count stays
        // 1. A subscriber's command then runs, making 2.
        client.SimulateMessageReceived(new ChatMessage { UserId = "9", Username = "viewer9", Message = "#bounce" });
        Assert.Equal(1, bounces);
        Assert.Contains(client.SentMessages, m => m.message.StartsWith("Sorry, viewer9"));
        client.SimulateMessageReceived(new ChatMessage { UserId = "10", Username = "sub10", Message = "#bounce", IsSubscriber = true });
        Assert.Equal(2, bounces);
        // The saved permissions are JSON under the PlayerPrefs key t212, with IsViewer false.
        Assert.Contains("\"IsViewer\":false", PlayerPrefs.GetString("t212"));

        auth.Connect(); // connected: the button disconnects
        Engine.Step(0.1f);
        // After disconnecting, the status and button text are reset, the button stays clickable
        // and the Twitcher reports not connected.
        Assert.Equal(("DISCONNECTED", "CONNECT", true, false), (auth.connectionStatus.text, auth.connectButtonText.text, auth.connectButton.interactable, Twitcher.Instance.IsConnected));
        // Connecting again calls the client's Connect a second time.
        auth.Connect();
        Assert.Equal(2, client.ConnectCalls);
    }

    [Fact]
    public void Job35_MarketOrder_IsPaidDeliveredByDroneAndPickedUp()
    {
        GameScenes.Fresh();
        var w = GameScenes.StartAndWait();
        var prefabs = new GameObject("Prefabs");
        // The prefabs live under an inactive root, so the package and drone components on them do
        // not wake as prefabs; only instances made from them run.
        prefabs.SetActive(false);
        var box = ScriptableObject.CreateInstance<ShopItem>();
        box.itemName = "Box";
        box.prefab = new GameObject("BoxPrefab");
        box.prefab.transform.SetParent(prefabs.transform);
        box.prefab.AddComponent<MovableCarry>();
        // The package prefab can be carried and is a delivery object whose indicator setting has
        // its value in use.
        var package = box.prefab.AddComponent<DeliveryObject>();
        package.indicatorSetting = ScriptableObject.CreateInstance<Setting>();
        package.indicatorSetting.useValue = true;
        // The drone carries the box as its package, held at the drone's own transform.
        var drone = ScriptableObject.CreateInstance<DroneItem>();
        drone.packageItem = box;
        drone.prefab = new GameObject("DronePrefab");
        drone.prefab.transform.SetParent(prefabs.transform);
        drone.prefab.AddComponent<DroneObject>().packageAnchor = drone.prefab.transform;
        var market = Singleton<Market>.Instance;
        // Shipping option 1 delivers by this drone. SetShippingOption, sent to the market's
        // object, selects it.
        market.shippingOptions[1].droneItem = drone;
        var app = OpenApp<MarketApp>(w, MarketUI);
        EventHandler.ExecuteEvent(market.gameObject, "SetShippingOption", market.shippingOptions[1]);
        // Row finds the single market row that lists a given item; Single also checks that the
        // item is listed only once.
        IIHMarket Row(BI item) => app.primary.holders.Cast<IIHMarket>().Single(r => r.item.Item == item);
        Assert.Equal(4, app.primary.holders.Count); // all but the hidden paper

        Row(w.pot).buyButton.OnClick(); // locked: the pot unlocks at level 2
        Assert.Empty(market.ShoppingCart.inventory);
        // Buying the joint adds one to the cart, and the cart's single row then has its "+"
        // clicked.
        Row(w.joint).buyButton.OnClick();
        ((IIHCart)app.secondary.holders.Single()).buttons[1].OnClick(); // "+"
        Assert.Equal(2, market.ShoppingCart.Quantity(w.joint));
        Assert.Equal(42, market.Total); // $40 and 5% shipping
        var cart = (IIHCart)app.secondary.holders.Single();
        cart.quantityInput.onValueChanged.AddListener(cart.OnTextValueChanged); // as the row prefab wires it
        cart.quantityInput.text = ""; // cleared to type another quantity: both left as they are
        Assert.Equal(("", 2), (cart.quantityInput.text, market.ShoppingCart.Quantity(w.joint)));
        // Typing 3 sets the cart quantity to 3, and typing 2 sets it back to 2.
        cart.quantityInput.text = "3";
        Assert.Equal(3, market.ShoppingCart.Quantity(w.joint));
        cart.quantityInput.text = "2";
        // With $41 the $42 total is refused: cash, the empty order list and the cart of 2 are all
        // unchanged.
        w.main.Cash = 41;
        app.orderDetails.buttons[0].OnClick();
        Assert.Equal(41, w.main.Cash);
        Assert.Empty(Singleton<OrderSystem>.Instance.activeOrders);
        Assert.Equal(2, market.ShoppingCart.Quantity(w.joint));

        // With $47 the order goes through, leaving 47 - 42 = 5, and the cart is emptied.
        w.main.Cash = 47;
        app.orderDetails.buttons[0].OnClick();
        Assert.Equal(5, w.main.Cash);
        Assert.Empty(market.ShoppingCart.inventory);
        var delivery = Singleton<DeliveryManager>.Instance;
        // The drone delivery runs in game time until a delivered package appears or Time.time
        // passes 120.
        Engine.RunUntil(() => delivery.delivered.Count > 0 || Time.time > 120f);
        // After AutoSave, the save holds one order under an empty ID and the OSC key.
        ASS.AutoSave();
        Assert.Single(ASS.Load<List<OrderData>>("", "OSC"));

        // Interacting with the delivered package puts the 2 joints into the player's active
        // inventory.
        delivery.delivered[0].Interact(w.player);
        Assert.Equal(2, w.player.GetComponent<PlayerInventory>().ActiveInventory.Quantity(w.joint));
    }

    // The staff of the player's shop as the game scene holds them: a hireable worker (an NPCStaff from the
    // staff pool) in the shop's NPCStaffManager, the spawner it is placed by, the stat assets; added to the game
    // scene as it loads, so the shop's load sets the staff up. Then the staff app open on the shop's PC.
    class Staff { public GameWorld w; public NPCStaff npc; public StaffApp app; public StaffData Data => app.shop.staffManager.dataList[0]; }

    static Staff StartWithStaff()
    {
        var staff = new Staff();
        // The staff are added from the callback given to StartAndWait, so they are in place when
        // the shop loads.
        staff.w = GameScenes.StartAndWait(1.2f, w => staff.npc = AddStaff(w));
        // The staff app then opens on the started scene, with StaffUI building its parts.
        staff.app = OpenApp<StaffApp>(staff.w, StaffUI);
        return staff;
    }

    internal static NPCStaff AddStaff(GameWorld w)
    {
        // Stat assets for six stat types are registered on a new StatManager on the game object.
        var stats = w.game.AddComponent<StatManager>();
        foreach (var t in new[] { Stat.Type.Levels, Stat.Type.XP, Stat.Type.Stoned, Stat.Type.SkillPromote, Stat.Type.SkillSell, Stat.Type.Time })
        {
            var stat = ScriptableObject.CreateInstance<Stat>();
            stat.type = t;
            stats.statTypes.Add(stat);
        }
        var root = new GameObject("Staff");
        // The spawner, waypoints and pool are set up under an inactive root. That root wakes at
        // the end, once the manager is in place.
        root.SetActive(false);
        var spawner = root.AddComponent<NPCSpawner>();
        spawner.npcLevels = new List<MaxNPCCount> { new MaxNPCCount { fps = 60, range = new Vector2(1, 9) } };
        spawner.qualitySetting = GameSettingManager.Instance.GetSetting(Setting.Type.Quality);
        root.AddComponent<WaypointManager>();
        var settings = ScriptableObject.CreateInstance<PoolSettings>();
        settings.npcSettings = ScriptableObject.CreateInstance<NPCGroup>();
        var pool = root.AddComponent<NPCPool>();
        // The pool starts with empty spawned and despawned lists, and the staff NPC is in neither.
        pool.poolSettings = settings; pool.spawned = new List<NPC>(); pool.despawned = new List<NPC>();

        // A single staff item priced at 50. Job37 hires with 120 and with 50, and is refused with
        // 49.
        var dave = ScriptableObject.CreateInstance<StaffItem>();
        dave.itemName = "Dave"; dave.price = 50;
        // The staff NPC is tagged NPC and kept inactive; the tests expect it to show only once
        // hired.
        var go = new GameObject("StaffDude") { tag = "NPC" };
        go.SetActive(false);
        go.AddComponent<Rigidbody>();
        go.AddComponent<BehaviorTree>().ExternalBehavior = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
        go.AddComponent<UltimateCharacterLocomotion>();
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Animator>();
        go.AddComponent<AttributeManager>().AddAttribute("Health", 10).MaxValue = 10;
        go.AddComponent<StaffInventory>();
        var npc = go.AddComponent<NPCStaff>();
        // Its data names the staff item, so hiring charges that item's price.
        npc.npcData = new StaffData { Item = dave };
        npc.skillIndicator = new GameObject("SkillIndicator");
        npc.jawTransform = go.transform;

        // The manager sits under the shop's manager parent, with the staff item as its database
        // and this NPC in its staff list, and becomes the home shop's staffManager.
        var manager = new GameObject("NPCStaffManager").AddComponent<NPCStaffManager>();
        manager.transform.SetParent(w.Home.managerParent.transform);
        manager.shop = w.Home;
        manager.staffDB = ScriptableObject.CreateInstance<ItemContainer>();
        manager.staffDB.items = new List<BI> { dave };
        manager.pool = pool;
        manager.staffList.Add(npc);
        w.Home.staffManager = manager;
        root.SetActive(true);
        return npc;
    }

    static void StaffUI(StaffApp a)
    {
        // The staff list rows and the details title use the same holder type. The loop gives both
        // one Image and one Text that stand in for several fields each.
        a.staffList = Rows<StaffListAdapter, StaffItemHolder>(a);
        var row = a.staffList.holderPrefab.GetComponent<StaffItemHolder>();
        var d = a.staffDetails = UI<StaffDetails>("Details", a.transform);
        d.staffTitle = UI<StaffItemHolder>("Title", d.transform);
        foreach (var h in new[] { row, d.staffTitle })
        {
            h.preview = h.timeProgress = UI<Image>("Image", h.transform);
            h.staffName = h.staffLevel = UI<Text>("Text", h.transform);
            h.selected = new GameObject("Selected");
        }
        d.bio = UI<Text>("Bio", d.transform);
        d.bioParent = d.jobsParent = d.inventoryParent = new GameObject("Panel");
        // Stat bars are a list of StatValueBar rows, and each bar's icon and progress bar share
        // one Image.
        d.stats = Rows<StaffStatsAdapter, StatValueBar>(a);
        var bar = d.stats.holderPrefab.GetComponent<StatValueBar>();
        bar.icon = bar.progressBar = UI<Image>("Bar", bar.transform);
        bar.valueText = UI<Text>("Value", bar.transform);
        // The skill and job lists get the app back as their owner, and the skill points text is a
        // child of the window.
        d.skills = UI<SkillListAdapter>("Skills", a.transform);
        d.skills.app = a;
        d.skills.skillpoints = UI<Text>("Points", a.transform);
        d.jobs = UI<JobListAdapter>("Jobs", a.transform);
        d.jobs.app = a;
        d.inventory = UI<InventoryItemListAdapter>("Inventory", a.transform);
        // The staff inventory is an inventory window of its own, linked back to the staff app,
        // with one object standing in for both tab fields.
        a.inventoryApp = UI<StaffInventoryApp>("StaffInventory", a.transform);
        InventoryUI(a.inventoryApp);
        a.inventoryApp.staffApp = a;
        a.inventoryApp.catTab = a.inventoryApp.subTab = new GameObject("Tabs");
        a.actionButton = UI<InventoryItemActionButton>("Action", a.transform);
    }

    [Fact]
    public void Job37_StaffApp_HireWorkPayAndFire()
    {
        GameScenes.Fresh();
        var s = StartWithStaff();
        var w = s.w;
        // On opening, the first staff entry is selected and its NPC is still inactive, because it
        // is not hired yet.
        Assert.Same(s.Data, s.app.selectedStaff);
        Assert.False(s.npc.gameObject.activeSelf);

        // Hiring at a price of 50 takes cash from 120 to 70, marks the entry hired and activates
        // the NPC.
        w.main.Cash = 120;
        s.app.Hire();
        Assert.Equal(70, w.main.Cash);
        Assert.True(s.Data.Data.isHired);
        Assert.True(s.npc.gameObject.activeSelf);

        // Moving the start of work back by 3600 seconds and then running 61 seconds charges
        // another 50 of pay, taking cash from 70 to 20.
        s.Data.Data.startedWorkAt -= 3600f;
        Run(61f);
        Assert.Equal(20, w.main.Cash);

        // SetJob makes the NPC a seller, so an IsJob tree task on its object that asks for the
        // sell skill succeeds.
        s.app.SetJob(new StatValue { type = Stat.Type.SkillSell });
        var isSeller = new BehaviorDesigner.Runtime.Tasks.IsJob { requiredJob = Stat.Type.SkillSell, gameObject = s.npc.gameObject };
        isSeller.OnAwake();
        Assert.Equal(BehaviorDesigner.Runtime.Tasks.TaskStatus.Success, isSeller.OnUpdate());

        // 1000 XP raises the level to 2 and gives 1 skill point. After AutoSave, the saved staff
        // list holds level 2 as well.
        EventHandler.ExecuteEvent(s.npc.gameObject, "EarnXP", 1000);
        Assert.Equal(2, s.Data.Data.GetStat(Stat.Type.Levels).value);
        Assert.Equal(1, s.Data.Data.points);
        ASS.AutoSave();
        Assert.Equal(2, ASS.Load<List<StaffData>>(w.Home.ID, w.Home.staffManager.ManagerID)[0].Data.GetStat(Stat.Type.Levels).value);

        // Three joints at quality 90 in the worker's own inventory go to the shop when it is
        // fired.
        s.npc.Inventory.Add(w.joint, 90, 3);
        s.app.Fire();
        Assert.False(s.Data.Data.isHired);
        Assert.Equal(3, w.Home.shopInventory.Quantity(w.joint, 90));
    }

    [Fact]
    public void Job37_Rules_HireNeedsTheSalary_UnpaidStaffWarnsThenQuits()
    {
        GameScenes.Fresh();
        var s = StartWithStaff();
        // $49 is one short of the $50 hire price, and $50 exactly is enough.
        s.w.main.Cash = 49;
        s.app.Hire();
        Assert.False(s.Data.Data.isHired);
        s.w.main.Cash = 50;
        s.app.Hire();
        Assert.True(s.Data.Data.isHired);
        NPCStaff warned = null, quit = null;
        EventHandler.RegisterEvent<NPCStaff>("OnCantPayStaff", n => warned = n);
        EventHandler.RegisterEvent<NPCStaff>("OnStaffQuit", n => quit = n);

        // An hour of work with no cash left raises OnCantPayStaff once and does not quit. Moving
        // the start back a further 300 seconds and running another 61 seconds makes the worker
        // quit and leaves it unhired.
        s.Data.Data.startedWorkAt -= 3600f;
        Run(61f);
        Assert.Same(s.npc, warned);
        Assert.Null(quit);
        s.Data.Data.startedWorkAt -= 300f;
        Run(61f);
        Assert.Same(s.npc, quit);
        Assert.False(s.Data.Data.isHired);
    }

    // --- Job 37, the staff's tree tasks ---
    // One tick of a tree task on the staff member's tree, as the tree runs it: OnStart, then OnUpdate.
    static BehaviorDesigner.Runtime.Tasks.TaskStatus Tick(BehaviorDesigner.Runtime.Tasks.Task task, NPC owner)
    {
        // The NPC's behaviour tree becomes the task's owner before OnStart. OnEnd is never called,
        // and the same task object can be ticked again, as GetGrowTarget is.
        task.Owner = owner.behaviorTree;
        task.OnStart();
        return task.OnUpdate();
    }

    // A staff member of the shop, hired through the shop's NPCStaffManager as the staff app's Hire does.
    internal static NPCStaff Hire(GameWorld w, NPCStaff npc, Stat.Type job)
    {
        // The 50 added pays the staff item's price, so the test's own cash ends where it was.
        w.main.Cash += 50;
        // HireStaff is given the manager's first data entry, the one AddStaff put in place, and
        // the assert checks the hire was not refused.
        w.Home.staffManager.HireStaff(w.Home.staffManager.dataList[0]);
        Assert.True(npc.Data.isHired);
        SetJob(npc, job);
        return npc;
    }

    // The job set as StaffApp.SetJob does, with its skill's stat asset in the StatManager.
    static void SetJob(NPCStaff npc, Stat.Type job)
    {
        // Each call adds a new stat asset for the job type to the StatManager singleton, then sets
        // that type as the NPC's job.
        var stat = ScriptableObject.CreateInstance<Stat>(); stat.type = job;
        Singleton<StatManager>.Instance.statTypes.Add(stat);
        npc.Data.job = new StatValue { type = job };
    }

    [Fact]
    public void Job37_GrowerTasks_TargetPlantWaterCureAndHarvestIntoTheShop()
    {
        GameScenes.Fresh();
        NPCStaff npc = null;
        // The growing fixture adds the staff before its own setup; the worker is then hired as a
        // grower and a pot is placed in the shop.
        var g = new GrowingTests.Grow(before: x => npc = AddStaff(x.w));
        Hire(g.w, npc, Stat.Type.SkillGrow);
        var pot = g.PlacePot();
        // Two seeds and one cure in the worker's inventory supply the plant and cure steps.
        npc.Inventory.Add(g.w.seed, 100, 2);
        npc.Inventory.Add(g.cure, 100, 1);
        // GetGrowTarget writes each kind of target into its own shared variable, and each work
        // task reads one of them.
        var harvest = new SharedGameObject(); var water = new SharedGameObject(); var cure = new SharedGameObject(); var plant = new SharedGameObject();
        var get = new GetGrowTarget { harvestTarget = harvest, waterTarget = water, cureTarget = cure, plantTarget = plant, randomTarget = new SharedGameObject() };
        var S = BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;

        // With only an empty pot present, the target found is that pot to plant. Planting uses one
        // of the two seeds and leaves a plant in the pot.
        Assert.Equal(S, Tick(get, npc));
        Assert.Same(pot.gameObject, plant.Value);
        Assert.Equal(S, Tick(new PlantPlants { targetPot = plant }, npc));
        var weed = pot.Weed;
        Assert.NotNull(weed);
        Assert.Equal(1, npc.Inventory.Quantity(g.w.seed));

        Run(2f);
        // Two seconds later the new plant is the water target, and watering leaves its water above
        // 100.
        Assert.Equal(S, Tick(get, npc));
        Assert.Same(weed.gameObject, water.Value);
        Assert.Equal(S, Tick(new WaterPlants { targetPlant = water }, npc));
        Assert.True(weed.Data.waterRemaining > 100);

        // Setting mite past the plant's mite progress lets an infection start. Once it has, the
        // plant is the cure target, and curing clears it and uses up the one cure.
        weed.Data.mite = weed.Data.miteProgress + 1;
        Engine.RunUntil(() => weed.activeInfections.Count > 0, 0.25f);
        Assert.Equal(S, Tick(get, npc));
        Assert.Same(weed.gameObject, cure.Value);
        Assert.Equal(S, Tick(new CurePlants { targetPlant = cure }, npc));
        Assert.Empty(weed.activeInfections);
        Assert.Equal(0, npc.Inventory.Quantity(g.cure));

        // Once grown up and two seconds on, the plant is the harvest target. Harvesting puts weed
        // into the shop's stock, empties the pot and adds 1 XP.
        g.GrowUp(weed);
        Run(2f);
        int xp = npc.Data.GetStat(Stat.Type.XP).value;
        Assert.Equal(S, Tick(get, npc));
        Assert.Same(weed.gameObject, harvest.Value);
        Assert.Equal(S, Tick(new HarvestPlants { targetPlant = harvest }, npc));
        Assert.True(g.shop.shopInventory.TotalWeed > 0);
        Assert.Null(pot.Data.weed);
        Assert.Equal(xp + 1, npc.Data.GetStat(Stat.Type.XP).value);
    }

    [Fact]
    public void Job37_PromoterStockerTasks_SmokeUpConvinceACustomerAndRestockADisplay()
    {
        GameScenes.Fresh();
        NPCStaff npc = null;
        var w = GameScenes.StartAndWait(onSceneLoaded: x => npc = AddStaff(x));
        var S = BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
        Hire(w, npc, Stat.Type.SkillPromote);
        // The promoter skill is set to 2, and the joint is given a THC value of 10.
        npc.Data.GetSkill(Stat.Type.SkillPromote).value = 2;
        var thc = ScriptableObject.CreateInstance<Value>(); thc.type = Value.Type.THC;
        w.joint.itemValues.Add(new ItemValue { valueType = thc, value = 10 });
        npc.Inventory.Add(w.joint, 100, 2);
        // A promoter of skill 2 smokes a joint of its own (Stoned + THC × 5 × quality), then talks a passer-by into the shop: chance 2 × 0.01 × 50 = 1.
        Assert.Equal(S, Tick(new SmokeUp { consumable = new SharedInventoryItem() }, npc));
        Assert.Equal(1, npc.Inventory.Quantity(w.joint));
        Assert.Equal(50, npc.Data.GetStat(Stat.Type.Stoned).value);
        Assert.Same(w.joint, npc.consumable.Item);

        // The passer-by is built inactive and wakes with a tree that holds a customer state
        // variable.
        var go = new GameObject("Passerby"); go.SetActive(false);
        var tree = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
        tree.SetVariable("state", new SharedCustomerState());
        go.AddComponent<BehaviorTree>().ExternalBehavior = tree;
        var customer = go.AddComponent<NPCCustomer>();
        customer.npcData = new NPCData { npcName = "Passerby" }; customer.jawTransform = go.transform;
        go.SetActive(true);
        var convince = new ConvinceCustomer { targetCustomer = new SharedGameObject { Value = go }, animation = new SharedString(), skillType = Stat.Type.SkillPromote };
        // The first tick is still running. After ten seconds of talk the task succeeds at that
        // chance of 1: the customer heads to the store and the animation is Happy.
        Assert.Equal(BehaviorDesigner.Runtime.Tasks.TaskStatus.Running, Tick(convince, npc));
        Run(10f);
        Assert.Equal(S, convince.OnUpdate());
        Assert.Equal(NPCCustomer.State.GoingToStore, customer.state);
        Assert.Equal("Happy", convince.animation.Value);

        // A stocker puts the merch it carries on a display of the shop.
        SetJob(npc, Stat.Type.SkillStock);
        // The display is a shelf item with capacity 2, in a category the shop's display manager
        // manages; the bong is merch that fits display spots.
        var cat = ScriptableObject.CreateInstance<Category>();
        w.Home.DisplayManager.manageCategories.Add(cat);
        var shelf = ScriptableObject.CreateInstance<ShopItem>(); shelf.category = cat;
        var cap = ScriptableObject.CreateInstance<Value>(); cap.type = Value.Type.Capacity;
        shelf.itemValues.Add(new ItemValue { valueType = cap, value = 2 });
        var bong = ScriptableObject.CreateInstance<ShopItem>(); bong.itemName = "Bong"; bong.price = 30; bong.isSpotCompat = true;
        bong.parentCategory = ScriptableObject.CreateInstance<ParentCategory>(); bong.parentCategory.name = "Merch";
        bong.category = ScriptableObject.CreateInstance<Category>();
        bong.prefab = new GameObject("BongPrefab");
        var m = bong.prefab.AddComponent<MerchObject>(); m.OnPlace = new ObjectPlaceEvent(); m.OnPickup = new ObjectPickupEvent();
        // Both new items go into the first item container, and the database is set up again.
        w.dataBase.itemContainers[0].items.AddRange(new BI[] { shelf, bong });
        w.dataBase.Setup();
        // The display is built inactive with two spots under it, then initialised and placed in
        // the home shop.
        var dgo = new GameObject("Display"); dgo.SetActive(false);
        var display = dgo.AddComponent<DisplayObject>(); display.isMerchDisplay = true;
        display.spots = new[] { new GameObject("Spot0").transform, new GameObject("Spot1").transform };
        foreach (var t in display.spots) t.SetParent(dgo.transform);
        dgo.SetActive(true);
        display.OnPlace = new ObjectPlaceEvent(); display.OnPickup = new ObjectPickupEvent();
        display.Init(w.Home, new InventoryItem(shelf, 1, 100), null);
        display.PlaceObject(null);
        npc.Inventory.Add(bong, 100, 3);
        // Restocking with three bongs fills both spots and leaves one bong, and Stoned drops from
        // 50 to 49.
        Assert.Equal(S, Tick(new RestockDisplay { targetDisplay = new SharedGameObject { Value = dgo }, skill = new SharedInt(), intelligent = new SharedBool { Value = true } }, npc));
        Assert.Equal(2, display.AvailableMerch.Count);
        Assert.Equal(1, npc.Inventory.Quantity(bong));
        Assert.Equal(49, npc.Data.GetStat(Stat.Type.Stoned).value);
    }

    // ---- Apps: job 36's quantity popup and sorting, job 42's viewers, HUD, log and saved settings.

    // The inventory window with its bulk actions panel, its quantity popup (slider and text wired to it as the
    // prefab wires them) and a price sort button under the search/sort bar.
    static void InventoryWithPopup(InventoryApp a)
    {
        InventoryUI(a);
        // Two bulk action buttons: buttons[0] moves, and buttons[1] sells, with its label showing
        // the sale price.
        a.actions = UI<InventoryItemBulkActionsUI>("Actions", a.transform);
        a.actions.buttons = Many<InventoryItemActionButton>(2, a.actions);
        a.actions.buttons[1].title = UI<Text>("Label", a.actions.buttons[1].transform);
        a.actions.arrows = new GameObject[0];
        // The quantity popup starts hidden. Its text field and slider each call the popup's
        // handler, so either one keeps the other in step.
        var p = a.quantityPopup = UI<InventoryQuantityPopupUI>("QuantityPopup", a.transform, false);
        p.title = UI<Text>("Title", p.transform);
        p.quantityInput = UI<InputField>("Quantity", p.transform);
        p.quantitySlider = UI<Slider>("Slider", p.transform);
        p.quantityInput.onValueChanged.AddListener(p.OnTextValueChanged);
        p.quantitySlider.onValueChanged.AddListener(p.OnSliderValueChanged);
        p.positiveButton = UI<InventoryItemActionButton>("Ok", p.transform);
        p.cancelButton = UI<InventoryItemActionButton>("Cancel", p.transform);
        // A sort-by-price button under the sort UI, with its icon and active icon.
        var sort = UI<InventorySortButton>("SortPrice", a.searchSortUI.transform);
        sort.sortBy = InventoryContainerUI.SortBy.Price;
        sort.icon = UI<Image>("Icon", sort.transform);
        sort.iconActive = UI<Image>("Active", sort.transform);
    }

    [Fact]
    public void Job36_InventoryApp_QuantityPopupMovesAndSellsPartOfAStack_SortButtonSorts()
    {
        GameScenes.Fresh();
        var w = GameScenes.StartAndWait();
        var shop = w.Home.shopInventory;
        shop.Add(w.bud, 80, 5);
        shop.Add(w.seed, 50, 3);
        var app = OpenApp<InventoryApp>(w, InventoryWithPopup);
        var popup = app.quantityPopup;
        // Clicking the bud row selects that stack for the bulk actions.
        app.primary.holders.Cast<InventoryItemHolder>().Single(h => h.item.Item == w.bud).OnClick();

        // The move action opens the popup at the full stack of 5. Setting the slider to 2 and
        // pressing OK moves 2 to the player and leaves 3.
        app.actions.buttons[0].OnClick();
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("5", popup.quantityInput.text);
        popup.quantitySlider.value = 2;
        popup.positiveButton.OnClick();
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(2, w.player.GetComponent<PlayerInventory>().Quantity(w.bud, 80));
        Assert.Equal(3, shop.Quantity(w.bud, 80));

        // With 3 left, the sell label shows $8, the price of one bud at quality 80.
        int cash = w.main.Cash;
        Assert.Equal("Sell for $8", app.actions.buttons[1].title.text);
        app.actions.buttons[1].OnClick();
        // Typing 9 is cut back to 3, the amount left. Typing 1 moves the slider to 1, and OK sells
        // one for 8, leaving 2.
        popup.quantityInput.text = "9";
        Assert.Equal("3", popup.quantityInput.text);
        popup.quantityInput.text = "1";
        Assert.Equal(1, popup.quantitySlider.value);
        popup.positiveButton.OnClick();
        Assert.Equal(cash + 8, w.main.Cash); // quality 80% of the bud's $10
        Assert.Equal(2, shop.Quantity(w.bud, 80));

        // The first sort orders by price from low to high, seed then bud, and shows the active
        // icon; a second sort reverses the order.
        var sort = app.searchSortUI.GetComponentInChildren<InventorySortButton>();
        sort.Sort();
        Assert.Equal(new[] { w.seed, w.bud }, app.primary.Data.Select(i => i.Item));
        Assert.True(sort.iconActive.gameObject.activeSelf);
        sort.Sort();
        Assert.Equal(new[] { w.bud, w.seed }, app.primary.Data.Select(i => i.Item));
    }

    // A customer pool of one pre-made NPC (a generated pool, which wakes and puts away its NPCs itself) under `root`.
    static NPCPool CustomerPool(GameObject root, string name)
    {
        // The pool is generated, with customer NPC settings. Its one NPC waits in the despawned
        // list, with a tree that holds state, shop and counter variables.
        var poolGo = new GameObject(name);
        poolGo.transform.SetParent(root.transform);
        var pool = poolGo.AddComponent<NPCPool>();
        pool.poolSettings = ScriptableObject.CreateInstance<PoolSettings>();
        pool.poolSettings.generated = true;
        pool.poolSettings.npcSettings = ScriptableObject.CreateInstance<NPCGroupCustomers>();
        var go = new GameObject(name + "Dude");
        go.transform.SetParent(poolGo.transform);
        var tree = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
        tree.SetVariable("state", new SharedCustomerState()); tree.SetVariable("currentShop", new SharedShop()); tree.SetVariable("currentCounter", new SharedCounter());
        go.AddComponent<BehaviorTree>().ExternalBehavior = tree;
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<AttributeManager>().AddAttribute("Health", 10);
        go.AddComponent<UltimateCharacterLocomotion>();
        var npc = go.AddComponent<NPCCustomer>();
        npc.jawTransform = go.transform;
        pool.spawned = new List<NPC>(); pool.despawned = new List<NPC> { npc };
        return pool;
    }

    [Fact]
    public void Job42_Twitch_ViewersAndSubsSpawnAndShowOnTheHUDs_SettingsSavedAndLoadedBack()
    {
        GameScenes.Fresh();
        var w = GameScenes.StartAndWait();
        // Stat assets are added for every stat type, plus a quality range of one band up to
        // quality 1 at price 20.
        var stats = w.game.AddComponent<StatManager>();
        foreach (Stat.Type t in System.Enum.GetValues(typeof(Stat.Type)))
        {
            var s = ScriptableObject.CreateInstance<Stat>(); s.type = t; stats.statTypes.Add(s);
        }
        SimpleBrain.Instance.qualityRange = new List<ItemQuality> { new ItemQuality { maxQuality = 1f, price = 20 } };
        // Fifty buds at quality 90 give spawned viewers something to make a deal for.
        w.Home.shopInventory.Add(w.bud, 90, 50);
        var manager = new GameObject("TwitchManager").AddComponent<TwitchConnect.TwitchManager>();
        manager.username = "streamerbob"; manager.oauthToken = "oauth:token";
        var bounce = new TwitchConnect.Feature { name = "Bounce" };
        bounce.triggers.Add(new TwitchConnect.Trigger_ChatCommand { command = "bounce" });
        manager.features.Add(bounce);
        // The default feature set lists the bounce feature and starts enabled.
        var set = ScriptableObject.CreateInstance<TwitchFeatureSet>();
        set.setID = "default"; set.featureIDs = new List<string> { "bounce" }; set.startEnabled = true;
        // NewTwitcher builds a Twitcher with the bot list and the feature set, then loads its
        // settings. It is called again later to check what was saved.
        Twitcher NewTwitcher()
        {
            var t = new GameObject("Twitcher").AddComponent<Twitcher>();
            t.botNames = new TextAsset("Nightbot");
            t.featureSets.Add(set);
            t.OnLoaded();
            return t;
        }
        var twitcher = NewTwitcher();

        // The canvas is wired while inactive: NPC spawner, waypoints, a viewer spawner with two
        // one-NPC pools, the command HUD, the log HUD and the settings panel.
        var root = new GameObject("TwitchCanvas");
        root.SetActive(false);
        var npcSpawner = root.AddComponent<NPCSpawner>();
        npcSpawner.npcLevels = new List<MaxNPCCount> { new MaxNPCCount { fps = 60, range = new Vector2(1, 9) } };
        npcSpawner.qualitySetting = GameSettingManager.Instance.GetSetting(Setting.Type.Quality);
        root.AddComponent<WaypointManager>();
        var spawner = root.AddComponent<TwitchViewerSpawner>();
        spawner.viewerPool = CustomerPool(root, "Viewers");
        spawner.followerPool = CustomerPool(root, "Followers");
        var hud = Rows<TwitchHUD, TwitchCommandHolder>(root.transform);
        hud.parent = new GameObject("Overlay");
        hud.colors = new[] { Color.white };
        hud.holderPrefab.GetComponent<TwitchCommandHolder>().text = UI<Text>("Text", hud.holderPrefab.transform);
        var log = Rows<TwitchLogHUD, TwitchLogHolder>(root.transform);
        log.parent = new GameObject("Log");
        log.colors = new[] { Color.white };
        var row = log.holderPrefab.GetComponent<TwitchLogHolder>();
        row.text = UI<Text>("Text", row.transform);
        row.cg = row.gameObject.AddComponent<CanvasGroup>();
        var panel = UI<TwitchSettingsPanel>("Settings", root.transform);
        panel.settings = Many<Toggle>(7, panel);
        // Only toggles 4 and 6 are wired to their handlers, and after Setup both are turned on.
        panel.settings[4].onValueChanged.AddListener(panel.OnToggleChanged4);
        panel.settings[6].onValueChanged.AddListener(panel.OnToggleChanged6);
        root.SetActive(true);
        // One second of running lets the canvas wake before the panel's Setup.
        Run(1f);
        panel.Setup();
        panel.settings[4].isOn = panel.settings[6].isOn = true;

        twitcher.Connect();
        var client = manager.client;
        // Once connected, the command HUD and the log are shown, and the one command is listed as
        // #BOUNCE.
        client.SimulateConnected("streamerbob");
        Assert.True(hud.parent.activeSelf && log.parent.activeSelf);
        Assert.Equal("#BOUNCE", ((TwitchCommandHolder)hud.holders.Single()).text.text);

        // The bot name joining spawns nothing. viewer7 joining spawns one viewer named after them,
        // whose deal is for bud.
        client.SimulateUserJoined("Nightbot");
        client.SimulateUserJoined("viewer7");
        Assert.Equal(new[] { "viewer7" }, spawner.spawnedViewers);
        var viewer = (NPCCustomer)spawner.viewerPool.spawned.Single();
        Assert.Equal("viewer7", viewer.npcData.npcNickname);
        Assert.Same(w.bud, viewer.deal.item.Item);
        // A new subscriber spawns a follower with the lower-cased name and adds a log row with the
        // upper-cased one.
        client.SimulateNewSubscriber(new Subscriber { UserId = "8", DisplayName = "Sub8", Channel = "streamerbob" });
        Assert.Equal("sub8", spawner.followerPool.spawned.Single().npcData.npcNickname);
        Assert.Contains("SUB8", ((TwitchLogHolder)log.holders.Single()).text.text);

        // A permission change and the settings are saved, the Twitcher is destroyed and a new one
        // loads them. The reload shows both spawn settings on and IsViewer false, and the loaded
        // permissions object is the one the feature holds.
        twitcher.dic["Bounce"].IsViewer = false;
        ASS.AutoSave();
        Object.Destroy(twitcher.gameObject);
        Engine.Step(0.1f);
        twitcher = NewTwitcher();
        Assert.True(twitcher.settings.spawnViewers && twitcher.settings.spawnSubscribers);
        Assert.False(twitcher.dic["Bounce"].IsViewer);
        Assert.Same(twitcher.dic["Bounce"], bounce.permissions);
    }
}
