/*
 * Tests the game's progression through its real scenes: cash, XP and level-ups, the missions, the
 * tutorial's Lua functions, death and respawn, the forbidden zone and the fall respawner. Each
 * test calls GameScenes.Fresh first, then starts the world through Start with a callback that adds
 * test objects before the game is ready. It drives the game by raising Opsive events, running Lua,
 * pressing Rewired buttons and stepping the engine until a condition holds. Results are read from
 * game state, from values saved through ASS and from the end screens' UI text. Shared helpers
 * build missions, blank-art end screens and inactive event arguments.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using almost;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Traits;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using EventHandler = Opsive.Shared.Events.EventHandler;

// Jobs 9–12 (progression): cash and XP, missions, the guide's tutorial tasks, death and respawn.
public class ProgressionTests
{
    /// <summary>
    /// Earning 400 XP from level 1 crosses two thresholds, 90 and 366, so OnLevelUp reports 2 and
    /// then 3. The end screen then shows one level screen per level, and each one is closed with
    /// the Action button.
    /// </summary>
    [Fact]
    public void Job9_EarnXP_LevelsUpTwiceAndShowsEachLevelScreen()
    {
        GameScenes.Fresh();
        CompleteMonitor monitor = null;
        // The monitor is built inside the scene callback so that it exists before the game is
        // ready; the closure copies it out to the local.
        var w = Start(_ => monitor = Monitor());
        w.main.XPDisabled = false; // past the tutorial
        // A 1x1 sprite gives w.pot blank art for a preview; the level 2 screen's single unlock row
        // is expected to read "POT".
        w.pot.preview = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        var ups = new List<int>();
        // This handler is registered after Start, so only the level-ups from this test are
        // collected, in the order they fire.
        EventHandler.RegisterEvent<int>("OnLevelUp", ups.Add);

        w.main.EarnCash(50);
        w.main.EarnXP(w.player, 400);
        Assert.Equal(new[] { 2, 3 }, ups);
        Assert.Equal((50, 400, 3), (w.main.Cash, w.main.XP, w.main.Level));

        // RunUntil steps frames until the predicate holds and returns false once maxFrames have
        // passed, so a stalled screen fails this assert.
        Assert.True(Engine.RunUntil(() => !monitor.level.InProgress, maxFrames: 300));
        Assert.Equal("2", monitor.level.levelText.text);
        Assert.Equal("POT", Assert.Single(monitor.level.levelUnlocks).itemName.text);
        Press("Action");
        // The saved "ws" array holds cash, XP and level in that order; the death test seeds a save
        // in the same layout.
        Assert.Equal(new[] { 50, 400, 3 }, ASS.Load<int[]>("", "ws"));
        Assert.True(Engine.RunUntil(() => monitor.level.levelText.text == "3" && !monitor.level.InProgress, maxFrames: 600));
        Press("Action");
        // After the last screen, the end screens must restore Time.timeScale to 1 and hide the
        // blur panel.
        Assert.True(Engine.RunUntil(() => Time.timeScale == 1f && !monitor.blurPanel.activeSelf, maxFrames: 300));
    }

    /// <summary>
    /// The threshold checks are traced step by step: 89 XP stays at level 1 and one more makes 90,
    /// which is level 2. Adding 275 gives 365, still level 2, and one more makes 366, which is
    /// level 3.
    /// </summary>
    [Fact]
    public void Job9_Rules_XPThresholdsHighBonusAndShortCashRefused()
    {
        GameScenes.Fresh();
        var w = Start();
        w.main.XPDisabled = false;
        // EarnXP is called with a null player here, and the XP still counts.
        w.main.EarnXP(null, 89);
        Assert.Equal(1, w.main.Level);
        w.main.EarnXP(null, 1); // CalculateNextXP(1) = 10 * 3^2.005 = 90
        Assert.Equal(2, w.main.Level);
        w.main.EarnXP(null, 275);
        Assert.Equal(2, w.main.Level);
        w.main.EarnXP(null, 1); // CalculateNextXP(2) = 10 * 6^2.01 = 366
        Assert.Equal(3, w.main.Level);

        EventHandler.ExecuteEvent<BI, float>(w.player, "GetHigh", w.joint, 150f);
        // While high at 150, 10 XP becomes 15, so 366 + 15 = 381.
        w.main.EarnXP(null, 10);
        Assert.Equal(381, w.main.XP); // x1.5 while high above 100

        w.main.EarnCash(100);
        // Spending more than the balance returns false and leaves cash untouched. Spending exactly
        // the balance succeeds and leaves 0.
        Assert.False(w.main.SpendCash(101));
        Assert.Equal(100, w.main.Cash);
        Assert.True(w.main.SpendCash(100));
        Assert.Equal(0, w.main.Cash);
    }

    /// <summary>
    /// The mission unlocks at level 2, needs two sales and pays 100 cash and 50 XP. The first sale
    /// happens at level 1 and must not count toward it.
    /// </summary>
    [Fact]
    public void Job10_SalesMission_ActivatesOnLevelUpAndPaysOnCompletion()
    {
        GameScenes.Fresh();
        var mission = Sales("SellTwice", 2, 2);
        mission.rewards.Add(new MissionReward { type = MissionReward.Type.Cash, amount = 100 });
        mission.rewards.Add(new MissionReward { type = MissionReward.Type.XP, amount = 50 });
        var w = Start(s => s.Home.missions.missions.Add(mission));
        Mission done = null;
        // done stays null until a completion fires, so it tells "not yet" apart from "done".
        EventHandler.RegisterEvent<Mission>("OnMissionComplete", m => done = m);
        w.main.XPDisabled = false;

        Sell(w); // not counted: the mission opens at level 2
        // 90 XP is the level 2 threshold, and reaching that level activates the mission.
        w.main.EarnXP(null, 90);
        Assert.Equal(new Mission[] { mission }, MissionManager.Instance.GetActiveMissions());
        Sell(w);
        Assert.Null(done);
        Sell(w);
        Assert.Same(mission, done);
        // Cash is only the reward. XP is the 90 earned plus the 50 reward, giving 140.
        Assert.Equal((100, 140), (w.main.Cash, w.main.XP));
        // Mission progress is saved under the home shop's ID and the mission's name.
        Assert.True(ASS.Load<MissionData>(w.Home.ID, "SellTwice").isComplete);
        Assert.Equal(new Mission[] { mission }, MissionManager.Instance.GetCompletedMissions());
    }

    /// <summary>
    /// A mission that unlocks at level 1 and needs two sales gets one sale, giving progress 0.5,
    /// and is saved. The game is then reloaded with a new mission object of the same name, which
    /// must resume at 0.5 and finish on the next sale.
    /// </summary>
    [Fact]
    public void Job10_MissionProgress_SurvivesSaveAndLoad()
    {
        var path = GameScenes.Fresh();
        // Saving Tutorial as false lets missions activate. While the tutorial is on, the tutorial
        // test shows missions stay inactive.
        ASS.Save("", "Tutorial", false); // a saved game past the tutorial
        ASS.AutoSave();
        var first = Sales("SellTwice", 1, 2);
        var w = Start(s => s.Home.missions.missions.Add(first));
        Sell(w);
        Assert.Equal(0.5f, first.Progress);
        ASS.AutoSave();

        // The path returned by the first Fresh is passed back in, so the second start reads the
        // save written by the AutoSave above.
        GameScenes.Fresh(path);
        // This is a new ScriptableObject instance, so the restored progress has to be matched by
        // the mission's name, not by the object.
        var again = Sales("SellTwice", 1, 2);
        w = Start(s => s.Home.missions.missions.Add(again));
        Assert.True(again.IsActive);
        Assert.Equal(0.5f, again.Progress);
        Sell(w);
        Assert.True(again.IsComplete);
    }

    /// <summary>
    /// Both missions are active from level 1, so the first sale completes "Paid" (one sale, one
    /// reward) and counts half of "Unpaid". The second sale completes "Unpaid", which has no
    /// rewards. The screen must list only the rewards of the mission just shown.
    /// </summary>
    [Fact]
    public void Job10_MissionScreen_ShowsTheRewardsOfTheMissionJustDone()
    {
        GameScenes.Fresh();
        ASS.Save("", "Tutorial", false); // a saved game past the tutorial
        ASS.AutoSave();
        var paid = Sales("Paid", 1, 1);
        paid.rewards.Add(new MissionReward { type = MissionReward.Type.Cash, amount = 100, value = ScriptableObject.CreateInstance<Value>() });
        var unpaid = Sales("Unpaid", 1, 2);
        CompleteMonitor monitor = null;
        var w = Start(s => { s.Home.missions.missions.Add(paid); s.Home.missions.missions.Add(unpaid); monitor = Monitor(); });

        Sell(w);
        // The screen shows the title in upper case: "Paid" appears as "PAID".
        Assert.True(Engine.RunUntil(() => monitor.mission.missionTitle.text == "PAID" && !monitor.mission.InProgress, maxFrames: 300));
        Assert.Single(monitor.mission.rewards);
        // The first mission screen is closed before the next sale, so the second screen shows the
        // next completion.
        Press("Action");
        Sell(w);
        Assert.True(Engine.RunUntil(() => monitor.mission.missionTitle.text == "UNPAID" && !monitor.mission.InProgress, maxFrames: 300));
        Assert.Empty(monitor.mission.rewards);
    }

    /// <summary>
    /// On a fresh save the tutorial is on: XP is ignored and missions stay inactive.
    /// FinishTutorial, run from Lua, saves Tutorial as false, activates the missions and lets later
    /// XP count.
    /// </summary>
    [Fact]
    public void Job11_FinishTutorialFromLua_TurnsXPOnAndUnlocksMissions()
    {
        GameScenes.Fresh();
        var mission = Sales("FirstDeal", 1, 1);
        var w = Start(s => { s.Home.missions.missions.Add(mission); s.game.AddComponent<TaskManager>(); });
        w.main.EarnXP(null, 50);
        Assert.Equal(0, w.main.XP); // ignored while the tutorial is on
        Assert.False(mission.IsActive);

        Lua.Run("FinishTutorial()");
        // The default of true is returned only when nothing was saved, so false here proves that
        // FinishTutorial wrote the flag.
        Assert.False(ASS.Load("", "Tutorial", true));
        Assert.True(mission.IsActive);
        w.main.EarnXP(null, 50);
        Assert.Equal(50, w.main.XP);
    }

    /// <summary>
    /// The guide's Lua functions are checked against the game. GetTotalCash and the totalCash
    /// variable follow earned cash. GetPromo gives a shop's popularity, or 0 for an unknown ID.
    /// dealsMade counts OnDealMade, and TaskComplete shows an alert.
    /// </summary>
    [Fact]
    public void Job11_GuideLuaFunctions_ReportCashPromoDealsAndTaskDone()
    {
        GameScenes.Fresh();
        var w = Start(s => s.game.AddComponent<TaskManager>());
        w.main.EarnCash(420);
        Assert.True(Lua.Run("return GetTotalCash() >= 400").asBool);
        Assert.Equal(420, DialogueLua.GetVariable("totalCash").asInt);
        // The expected value is Home's popularity, so "shop1" must resolve to the home shop.
        Assert.Equal(w.Home.shopValues.GetValue(Value.Type.Popularity, -1), Lua.Run("return GetPromo(\"shop1\")").asInt);
        Assert.Equal(0, Lua.Run("return GetPromo(\"nowhere\")").asInt);

        // The counter is read before the event because it need not start at zero; only the step of
        // one is checked.
        var deals = Lua.Run("return Variable[\"dealsMade\"]").asInt;
        EventHandler.ExecuteEvent("OnDealMade", new Deal(w.joint, 1, 1));
        Assert.Equal(deals + 1, Lua.Run("return Variable[\"dealsMade\"]").asInt);

        Lua.Run("TaskComplete(\"Grow\")");
        // With ?. and == true, a missing alert counts as false instead of throwing.
        Assert.True(Engine.RunUntil(() => DialogueManager.instance.LastAlert?.Contains("Grow COMPLETE!") == true, maxFrames: 60));
    }

    /// <summary>
    /// The player dies at level 20 with $10000. The life screen shows the cost, Action pays it, and
    /// the player respawns alive at the respawn point with the wheelchair active. With no cash, the
    /// respawn goes ahead with a cost of 0.
    /// </summary>
    [Fact]
    public void Job12_DeathAtLevel20_ChargesRespawnCostOrRespawnsFreeWhenBroke()
    {
        GameScenes.Fresh();
        ASS.Save("", "ws", new[] { 10000, 0, 20 }); // a saved game: $10000 at level 20
        ASS.AutoSave();
        CompleteMonitor monitor = null;
        PlayerRespawner respawner = null;
        var w = Start(_ => { monitor = Monitor(); respawner = Respawner(); });
        var health = w.player.AddComponent<CharacterHealth>();
        w.player.AddComponent<CharacterRespawner>();
        int charged = -1;
        // charged starts at -1, so if the event never fires, the InRange check fails.
        EventHandler.RegisterEvent<GameObject, int>("RespawnPlayer", (p, c) => charged = c);
        // The player starts at (50,0,50), away from the respawn point at (10,0,5), so the position
        // check shows the respawner moved them.
        w.player.transform.position = new Vector3(50, 0, 50);

        health.Damage(100);
        Assert.True(Engine.RunUntil(() => monitor.ActiveScreen == monitor.life && !monitor.life.InProgress, maxFrames: 300));
        Press("Action");
        // This makes the cost somewhere from 2250 to 3600.
        Assert.InRange(charged, 15 * 150, 24 * 150); // a level within 5 of 20, times 150
        Assert.Equal("$" + charged, monitor.life.costText.text);
        Assert.Equal(10000 - charged, w.main.Cash);
        Assert.Equal(respawner.respawnPos.position, w.player.transform.position);
        Assert.True(health.IsAlive());
        Assert.True(respawner.chair.gameObject.activeSelf);

        // Spending the whole balance succeeds and leaves cash at 0.
        w.main.SpendCash(w.main.Cash); // broke: the respawn goes ahead free
        health.Damage(100);
        Assert.True(Engine.RunUntil(() => monitor.ActiveScreen == monitor.life && !monitor.life.InProgress, maxFrames: 300));
        Press("Action");
        // The second RespawnPlayer event overwrites charged with 0.
        Assert.Equal((0, 0), (charged, w.main.Cash));
        Assert.True(health.IsAlive());
    }

    // Starts the game as the host does; `scene` adds this area's objects to the game scene as it loads (before "OnGameReady").
    static GameWorld Start(Action<GameWorld> scene = null)
    {
        // A null world means the start did not finish, so the test stops here instead of failing
        // later on a null reference.
        var w = GameScenes.StartAndWait(1.2f, scene);
        Assert.NotNull(w);
        return w;
    }

    /// <summary>
    /// Presses a button for one frame: it is held down through a single 1/30 s step and then
    /// released, so each call counts as one press.
    /// </summary>
    static void Press(string button)
    {
        var input = Rewired.ReInput.players.GetPlayer(0);
        input.SetButton(button, true);
        Engine.Step(1f / 30f);
        input.SetButton(button, false);
    }

    /// <summary>
    /// Builds a sales mission with one requirement, whose quantity is the number of sales needed;
    /// the requirement's item is left unset. The name doubles as the save key and the title.
    /// </summary>
    static MissionSales Sales(string name, int unlockLevel, int sales)
    {
        var m = ScriptableObject.CreateInstance<MissionSales>();
        m.name = m.missionTitle = name;
        m.unlockLevel = unlockLevel;
        m.type = MissionSales.Type.Sales;
        m.requirements.Add(new MissionRequirement { inventoryItem = new InventoryItem { quantity = sales } });
        return m;
    }

    // A sale as NPCCustomer reports it (the sales mission reads the deal only).
    static void Sell(GameWorld w) => EventHandler.ExecuteEvent<PurchaseData, NPCCustomer>("OnSold", new PurchaseData { deal = new Deal(w.joint, 1, 1), shopID = w.Home.ID }, null);

    /// <summary>
    /// Creates a UI object with a RectTransform, optionally parents it, and returns the added
    /// component.
    /// </summary>
    static T Ui<T>(Component parent = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A screen starts inactive and gets a material with a null shader plus a CanvasGroup, which
    /// the monitor needs to show it.
    /// </summary>
    static T Screen<T>() where T : CompleteScreen
    {
        var screen = Ui<T>();
        screen.gameObject.SetActive(false);
        screen.blurMat = new Material((Shader)null);
        screen.cg = screen.gameObject.AddComponent<CanvasGroup>();
        return screen;
    }

    // The HUD's end screens (blank art): the monitor with its level, life and mission screens.
    static CompleteMonitor Monitor()
    {
        // The unlock row and the reward slot are left unparented; they act as templates, given to
        // the screens through prefab.
        var monitor = Ui<CompleteMonitor>();
        monitor.blurPanel = new GameObject("Blur");
        monitor.blurMat = new Material((Shader)null);
        var level = monitor.level = Screen<LevelComplete>();
        level.levelCup = Ui<Image>(level).transform;
        level.levelText = Ui<Text>(level);
        // Unlock rows and prefab children share one parent.
        level.unlockParent = level.prefabParent = Ui<RectTransform>(level);
        level.smokeCG = Ui<CanvasGroup>(level);
        level.unlockCG = Ui<CanvasGroup>(level);
        var item = Ui<LevelUnlockItem>();
        (item.icon, item.itemName, item.cg, item.cg2) = (Ui<Image>(item), Ui<Text>(item), Ui<CanvasGroup>(item), Ui<CanvasGroup>(item));
        level.prefab = item.gameObject;
        var life = monitor.life = Screen<LifeComplete>();
        life.cross = Ui<Image>(life).transform;
        life.cgs = new[] { Ui<CanvasGroup>(life) };
        life.messageText = Ui<Text>(life);
        life.costText = Ui<Text>(life);
        var done = monitor.mission = Screen<MissionComplete>();
        done.missionImage = Ui<Image>(done).transform;
        done.missionTitle = Ui<Text>(done);
        done.cgs = new[] { Ui<CanvasGroup>(done) };
        done.rewardCG = Ui<CanvasGroup>(done);
        done.prefabParent = Ui<RectTransform>(done);
        // This is the reward-slot template. The mission screen's rewards list is expected to hold
        // one entry per reward of the finished mission.
        var slot = Ui<MissionRewardHolder>();
        (slot.preview, slot.icon, slot.rewardText, slot.cg) = (Ui<Image>(slot), Ui<Image>(slot), Ui<Text>(slot), Ui<CanvasGroup>(slot));
        done.prefab = slot.gameObject;
        return monitor;
    }

    // The respawn point and the wheelchair a paid respawn puts the player in.
    static PlayerRespawner Respawner()
    {
        // The respawn point is deliberately away from where the death test puts the player.
        var respawner = new GameObject("PlayerRespawner").AddComponent<PlayerRespawner>();
        respawner.respawnPos = new GameObject("RespawnPoint").transform;
        respawner.respawnPos.position = new Vector3(10, 0, 5);
        respawner.chairPos = new GameObject("ChairPoint").transform;
        var chair = new GameObject("Wheelchair");
        chair.SetActive(false);
        chair.AddComponent<ObjectIdentifier>();
        respawner.chair = chair.AddComponent<Driveable>();
        // GetField returns null if the private field is renamed, and SetValue would then throw, so
        // this line depends on that exact name.
        typeof(Driveable).GetField("m_DisableColliders", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(respawner.chair, new GameObject[0]); // as Unity loads it
        return respawner;
    }

    // ---- missions (each kind of mission, the next-mission reward; forbidden zone and fall respawner) ----

    [Fact]
    public void Job10_EachMissionKind_CountsItsGameEvent_PaysAndChainsTheNextMission()
    {
        GameScenes.Fresh();
        var popularity = Asset<Value>("Popularity"); popularity.type = Value.Type.Popularity;
        var express = Asset<Value>("Express");
        // The harvest event below carries the seed, while the harvest mission needs the bud; the
        // seed's weed link is what makes it count.
        var bud = Asset<StrainItem>("Kush"); var seed = Asset<StrainItem>("KushSeed"); seed.weed = bud;
        var joint = Asset<JointItem>("KushJoint"); var pack = Asset<ShopItem>("JointPack"); var sign = Asset<ShopItem>("Sign");
        var neon = Asset<UpgradeItem>("Neon"); var drone = Asset<DroneItem>("Drone");
        // The sign and the neon upgrade each add 30 popularity toward the 60 that "Popular" needs.
        // Placing the sign gives 0.5 progress, and the upgrade completes it along with "Upgrade".
        sign.itemValues.Add(new ItemValue { valueType = popularity, value = 30 });
        neon.itemValues.Add(new ItemValue { valueType = popularity, value = 30 });
        drone.itemValues.Add(new ItemValue { valueType = express });
        var group = Asset<NPCGroup>("Hippies");

        var harvest = NewMission<MissionHarvest>("Harvest", 0, Needs(bud, 20));
        harvest.type = MissionHarvest.Type.Yield;
        // The cash reward made by NewMission is replaced by 3 seeds, so harvest adds no cash.
        harvest.rewards[0] = new MissionReward { type = MissionReward.Type.Item, item = new InventoryItem(seed, 3, 100) };
        var samples = NewMission<MissionSamples>("Samples", 2, Needs(joint, 1, group));
        samples.type = MissionSamples.Type.SpecificJoint;
        // Rolling has two requirements, so one rolled joint gives 0.5 and the pack finishes it.
        var rolling = NewMission<MissionRolling>("RollAndPack", 4, Needs(joint, 1), Needs(pack, 1));
        rolling.type = MissionRolling.Type.SpecificJoint;
        var smoke = NewMission<MissionSmoke>("Smoke", 8, Needs(null, 100));
        var shipping = NewMission<MissionShipping>("Ship", 16, Reach(express, 1));
        shipping.type = MissionShipping.Type.TimesShipped;
        var upgrade = NewMission<MissionUpgrade>("Upgrade", 32, Needs(neon, 1));
        upgrade.shopSpecific = true;
        var values = NewMission<MissionValues>("Popular", 64, Reach(popularity, 60));
        var deco = NewMission<MissionDeco>("Deco", 128, Needs(sign, 1));
        // unlockable keeps this mission inactive at level 2 until deco's Mission reward activates
        // it.
        var next = Sales("NextSale", 2, 1);
        next.unlockable = true;
        deco.rewards.Add(new MissionReward { type = MissionReward.Type.Mission, mission = next });
        var w = Start(s =>
        {
            s.Home.missions.missions.AddRange(new Mission[] { harvest, samples, rolling, smoke, shipping, upgrade, values, deco, next });
            // The ShopValues object stays inactive while its list is filled, so the component's
            // Awake and OnEnable see the popularity entry when it is switched on.
            var shopValues = new GameObject("ShopValues"); // the shop's values as its scene lists them
            shopValues.SetActive(false);
            s.Home.shopValues = shopValues.AddComponent<ShopValues>();
            s.Home.shopValues.shopValues.Add(new ShopValue { valueType = popularity, additive = true });
            shopValues.SetActive(true);
        });
        var done = new List<Mission>();
        EventHandler.RegisterEvent<Mission>("OnMissionComplete", done.Add);
        // Snapshots cash, clears done and raises the event. It then asserts that exactly these
        // missions completed, in order, and that cash rose by the sum of their reward amounts: for
        // example, Upgrade and Popular together add 32 + 64 = 96.
        void Completes(Action raise, params Mission[] missions)
        {
            int cash = w.main.Cash;
            done.Clear();
            raise();
            Assert.Equal(missions, done);
            Assert.Equal(cash + System.Linq.Enumerable.Sum(missions, m => System.Linq.Enumerable.Sum(m.rewards, r => r.amount)), w.main.Cash);
        }
        w.main.XPDisabled = false;
        w.main.EarnXP(null, 90); // level 2: MissionList activates all but the next mission
        // All nine missions except NextSale are active, which makes 8.
        Assert.Equal(8, MissionManager.Instance.GetActiveMissions().Count);
        Assert.False(next.IsActive);

        // A yield of 20 matches Needs(bud, 20).
        Completes(() => EventHandler.ExecuteEvent("OnWeedHarvested", Arg<WeedObject>(p => { p.shop = w.Home; p.Data = new WeedData { Item = seed, quality = 0.8f, growTime = 10, growProgress = 10, growYield = 20 }; })), harvest);
        Assert.Equal(3, w.main.Inventory.Quantity(seed));
        // The customer belongs to the Hippies group, which the samples requirement names.
        Completes(() => EventHandler.ExecuteEvent("OnSampleSuccess", new InventoryItem(joint, 1, 100), Arg<NPCCustomer>(c => c.npcData = new NPCData { group = group })), samples);
        // This is raised outside Completes because one roll only half-finishes "RollAndPack".
        EventHandler.ExecuteEvent("OnJointRolled", Arg<JointObject>(j => j.Data = new ItemData { Item = joint, Quality = 100 }));
        Assert.Equal(0.5f, rolling.Progress);
        Completes(() => EventHandler.ExecuteEvent("OnJointPacked", Arg<JointPack>(p => p.Data = new SpotData { Item = pack, quality = 1 })), rolling);
        Completes(() => EventHandler.ExecuteEvent<BI, float>(w.player, "GetHigh", joint, 150f), smoke);
        Completes(() => EventHandler.ExecuteEvent("OnShippedOrder", new ShippingOption { droneItem = drone }, 25), shipping);

        var placed = new GameObject("Sign").AddComponent<SimpleObject>();
        placed.Init(w.Home, new InventoryItem(sign, 1, 100), null);
        // Placing the sign completes deco and pays 128. Its Mission reward activates NextSale, and
        // the sign's popularity brings Popular to half.
        Completes(() => EventHandler.ExecuteEvent(placed.gameObject, "PlaceObject", w.player), deco);
        Assert.Equal(0.5f, values.Progress);
        Assert.True(next.IsActive);
        // NextSale has no rewards, so one sale completes it without changing cash.
        Completes(() => Sell(w), next);

        var structure = w.Home.structureController;
        structure.upgradeObjects.Add(new GameObject("NeonSign").AddComponent<UpgradeBase>());
        structure.upgradeObjects[0].upgradeItem = neon;
        // The neon upgrade has to be in the upgrade inventory before OnUseUpgrade uses it.
        structure.upgradeInventory.Add(neon, 100, 1); // bought in the upgrades app
        Completes(() => structure.OnUseUpgrade(structure, neon), upgrade, values);
    }

    /// <summary>
    /// The countdown is 3 s. Two seconds inside, then leaving, leaves the player alive three
    /// seconds later. Re-entering does not kill them at 2.5 s but does by 3.5 s, so leaving the
    /// zone resets the countdown. Each entry shows the hint in upper case, and death shows a final
    /// hint.
    /// </summary>
    [Fact]
    public void Job12_ForbiddenZone_KillsThePlayerWhoStaysTillTheCountdownEnds()
    {
        GameScenes.Fresh();
        var w = Start();
        var health = w.player.AddComponent<CharacterHealth>();
        w.player.AddComponent<CapsuleCollider>();
        // Arg keeps the zone inactive, so its fields and collider are set before it wakes when it
        // is activated below.
        var zone = Arg<ForbiddenZone>(z => { z.forbiddenTag = "Player"; z.instantDeath = true; z.totalTime = 3; z.hint = "Leave"; });
        zone.gameObject.AddComponent<KillerSpawner>();
        var area = zone.gameObject.AddComponent<BoxCollider>();    // a 20 m trigger 50 m from the player
        area.isTrigger = true; area.size = Vector3.one * 20; zone.transform.position = new Vector3(0, 0, 50);
        zone.gameObject.SetActive(true);
        var deaths = 0;
        var hints = new List<string>();
        EventHandler.RegisterEvent<GameObject, string, int>("OnPlayerDeath", (p, s, c) => deaths++);
        EventHandler.RegisterEvent<HintData>("ShowHint", h => hints.Add(h.message));

        w.player.transform.position = zone.transform.position;
        Run(2);
        // The origin is outside the box, which spans z 40 to 60.
        w.player.transform.position = Vector3.zero; // left in time
        Run(3);
        Assert.True(health.IsAlive());
        w.player.transform.position = zone.transform.position;
        Run(2.5f);
        Assert.Equal(0, deaths);
        Run(1);
        Assert.Equal(1, deaths);
        Assert.False(health.IsAlive());
        Assert.Equal(new[] { "LEAVE", "LEAVE", "YOU'RE DEAD!" }, hints);
    }

    [Fact]
    public void Job12_FallRespawner_LiftsThePlayerAndObjects_AndDespawnsTrash()
    {
        GameScenes.Fresh();
        var w = Start();
        var floor = new GameObject("Floor").AddComponent<BoxCollider>();
        floor.size = new Vector3(100, 1, 100);
        floor.transform.position = new Vector3(0, 50, 0);
        var respawner = new GameObject("FallRespawner").AddComponent<FallRespawner>();
        // A mask with every bit set includes all layers, so the floor collider can be hit.
        respawner.raycastLayers = ~0;
        var below = respawner.gameObject.AddComponent<BoxCollider>();   // a trigger under the world
        // The trigger spans y -45 to -35, so objects placed at y -40 are inside it.
        below.isTrigger = true; below.size = new Vector3(1000, 10, 1000); below.center = new Vector3(0, -40, 0);
        w.player.AddComponent<CapsuleCollider>();
        w.player.transform.position = new Vector3(3, -40, 4);
        Engine.Step(1f / 30f);
        Assert.Equal(new Vector3(3, 56, 4), w.player.transform.position);

        var crate = Falling("Crate");
        crate.attachedRigidbody.velocity = Vector3.down * 20;
        Engine.Step(1f / 30f);
        Assert.Equal(new Vector3(1, 51, 2), crate.transform.position); // half a unit above the floor
        Assert.Equal(Vector3.zero, crate.attachedRigidbody.velocity);

        var trash = Falling("Trash");
        trash.gameObject.tag = "Trash";
        Engine.Step(1f / 30f);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the trash
        // was destroyed.
        Assert.True(trash == null);
    }

    static T Asset<T>(string name) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// Every mission gets unlock level 2 and one cash reward at rewards[0], which callers may
    /// replace.
    /// </summary>
    static T NewMission<T>(string name, int cash, params MissionRequirement[] needs) where T : Mission
    {
        var m = Asset<T>(name);
        m.missionTitle = name;
        m.unlockLevel = 2;
        m.requirements.AddRange(needs);
        m.rewards.Add(new MissionReward { type = MissionReward.Type.Cash, amount = cash });
        return m;
    }

    static MissionRequirement Needs(BI item, int quantity, NPCGroup group = null) => new MissionRequirement { inventoryItem = new InventoryItem { Item = item, quantity = quantity }, npcGroup = group };

    static MissionRequirement Reach(Value value, int amount) => new MissionRequirement { itemValue = new ItemValue { valueType = value, value = amount } };

    // An object the game hands to an event or a trigger, its fields set (not yet woken).
    static T Arg<T>(Action<T> set) where T : Component
    {
        // The object stays inactive, so Awake and OnEnable do not run before set has filled in the
        // fields; event arguments are never activated.
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        set(c);
        return c;
    }

    /// <summary>
    /// Steps until the game clock passes the end time. RunUntil's result is not checked, so the
    /// asserts that follow judge the outcome.
    /// </summary>
    static void Run(float seconds) { var end = Time.time + seconds; Engine.RunUntil(() => Time.time >= end); }

    // A placed object fallen under the world: a body, a collider and its BO.
    static Collider Falling(string name)
    {
        // The object is placed at (1,-40,2), inside the fall trigger; a lifted crate keeps its x
        // and z.
        var go = new GameObject(name);
        go.transform.position = new Vector3(1, -40, 2);
        go.AddComponent<Rigidbody>();
        go.AddComponent<SimpleObject>();
        return go.AddComponent<BoxCollider>();
    }
}
