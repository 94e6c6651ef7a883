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
    [Fact]
    public void Job9_EarnXP_LevelsUpTwiceAndShowsEachLevelScreen()
    {
        GameScenes.Fresh();
        CompleteMonitor monitor = null;
        var w = Start(_ => monitor = Monitor());
        w.main.XPDisabled = false; // past the tutorial
        w.pot.preview = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        var ups = new List<int>();
        EventHandler.RegisterEvent<int>("OnLevelUp", ups.Add);

        w.main.EarnCash(50);
        w.main.EarnXP(w.player, 400);
        Assert.Equal(new[] { 2, 3 }, ups);
        Assert.Equal((50, 400, 3), (w.main.Cash, w.main.XP, w.main.Level));

        Assert.True(Engine.RunUntil(() => !monitor.level.InProgress, maxFrames: 300));
        Assert.Equal("2", monitor.level.levelText.text);
        Assert.Equal("POT", Assert.Single(monitor.level.levelUnlocks).itemName.text);
        Press("Action");
        Assert.Equal(new[] { 50, 400, 3 }, ASS.Load<int[]>("", "ws"));
        Assert.True(Engine.RunUntil(() => monitor.level.levelText.text == "3" && !monitor.level.InProgress, maxFrames: 600));
        Press("Action");
        Assert.True(Engine.RunUntil(() => Time.timeScale == 1f && !monitor.blurPanel.activeSelf, maxFrames: 300));
    }

    [Fact]
    public void Job9_Rules_XPThresholdsHighBonusAndShortCashRefused()
    {
        GameScenes.Fresh();
        var w = Start();
        w.main.XPDisabled = false;
        w.main.EarnXP(null, 89);
        Assert.Equal(1, w.main.Level);
        w.main.EarnXP(null, 1); // CalculateNextXP(1) = 10 * 3^2.005 = 90
        Assert.Equal(2, w.main.Level);
        w.main.EarnXP(null, 275);
        Assert.Equal(2, w.main.Level);
        w.main.EarnXP(null, 1); // CalculateNextXP(2) = 10 * 6^2.01 = 366
        Assert.Equal(3, w.main.Level);

        EventHandler.ExecuteEvent<BI, float>(w.player, "GetHigh", w.joint, 150f);
        w.main.EarnXP(null, 10);
        Assert.Equal(381, w.main.XP); // x1.5 while high above 100

        w.main.EarnCash(100);
        Assert.False(w.main.SpendCash(101));
        Assert.Equal(100, w.main.Cash);
        Assert.True(w.main.SpendCash(100));
        Assert.Equal(0, w.main.Cash);
    }

    [Fact]
    public void Job10_SalesMission_ActivatesOnLevelUpAndPaysOnCompletion()
    {
        GameScenes.Fresh();
        var mission = Sales("SellTwice", 2, 2);
        mission.rewards.Add(new MissionReward { type = MissionReward.Type.Cash, amount = 100 });
        mission.rewards.Add(new MissionReward { type = MissionReward.Type.XP, amount = 50 });
        var w = Start(s => s.Home.missions.missions.Add(mission));
        Mission done = null;
        EventHandler.RegisterEvent<Mission>("OnMissionComplete", m => done = m);
        w.main.XPDisabled = false;

        Sell(w); // not counted: the mission opens at level 2
        w.main.EarnXP(null, 90);
        Assert.Equal(new Mission[] { mission }, MissionManager.Instance.GetActiveMissions());
        Sell(w);
        Assert.Null(done);
        Sell(w);
        Assert.Same(mission, done);
        Assert.Equal((100, 140), (w.main.Cash, w.main.XP));
        Assert.True(ASS.Load<MissionData>(w.Home.ID, "SellTwice").isComplete);
        Assert.Equal(new Mission[] { mission }, MissionManager.Instance.GetCompletedMissions());
    }

    [Fact]
    public void Job10_MissionProgress_SurvivesSaveAndLoad()
    {
        var path = GameScenes.Fresh();
        ASS.Save("", "Tutorial", false); // a saved game past the tutorial
        ASS.AutoSave();
        var first = Sales("SellTwice", 1, 2);
        var w = Start(s => s.Home.missions.missions.Add(first));
        Sell(w);
        Assert.Equal(0.5f, first.Progress);
        ASS.AutoSave();

        GameScenes.Fresh(path);
        var again = Sales("SellTwice", 1, 2);
        w = Start(s => s.Home.missions.missions.Add(again));
        Assert.True(again.IsActive);
        Assert.Equal(0.5f, again.Progress);
        Sell(w);
        Assert.True(again.IsComplete);
    }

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
        Assert.False(ASS.Load("", "Tutorial", true));
        Assert.True(mission.IsActive);
        w.main.EarnXP(null, 50);
        Assert.Equal(50, w.main.XP);
    }

    [Fact]
    public void Job11_GuideLuaFunctions_ReportCashPromoDealsAndTaskDone()
    {
        GameScenes.Fresh();
        var w = Start(s => s.game.AddComponent<TaskManager>());
        w.main.EarnCash(420);
        Assert.True(Lua.Run("return GetTotalCash() >= 400").asBool);
        Assert.Equal(420, DialogueLua.GetVariable("totalCash").asInt);
        Assert.Equal(w.Home.shopValues.GetValue(Value.Type.Popularity, -1), Lua.Run("return GetPromo(\"shop1\")").asInt);
        Assert.Equal(0, Lua.Run("return GetPromo(\"nowhere\")").asInt);

        var deals = Lua.Run("return Variable[\"dealsMade\"]").asInt;
        EventHandler.ExecuteEvent("OnDealMade", new Deal(w.joint, 1, 1));
        Assert.Equal(deals + 1, Lua.Run("return Variable[\"dealsMade\"]").asInt);

        Lua.Run("TaskComplete(\"Grow\")");
        Assert.True(Engine.RunUntil(() => DialogueManager.instance.LastAlert?.Contains("Grow COMPLETE!") == true, maxFrames: 60));
    }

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
        EventHandler.RegisterEvent<GameObject, int>("RespawnPlayer", (p, c) => charged = c);
        w.player.transform.position = new Vector3(50, 0, 50);

        health.Damage(100);
        Assert.True(Engine.RunUntil(() => monitor.ActiveScreen == monitor.life && !monitor.life.InProgress, maxFrames: 300));
        Press("Action");
        Assert.InRange(charged, 15 * 150, 24 * 150); // a level within 5 of 20, times 150
        Assert.Equal("$" + charged, monitor.life.costText.text);
        Assert.Equal(10000 - charged, w.main.Cash);
        Assert.Equal(respawner.respawnPos.position, w.player.transform.position);
        Assert.True(health.IsAlive());
        Assert.True(respawner.chair.gameObject.activeSelf);

        w.main.SpendCash(w.main.Cash); // broke: the respawn goes ahead free
        health.Damage(100);
        Assert.True(Engine.RunUntil(() => monitor.ActiveScreen == monitor.life && !monitor.life.InProgress, maxFrames: 300));
        Press("Action");
        Assert.Equal((0, 0), (charged, w.main.Cash));
        Assert.True(health.IsAlive());
    }

    // Starts the game as the host does; `scene` adds this area's objects to the game scene as it loads (before "OnGameReady").
    static GameWorld Start(Action<GameWorld> scene = null)
    {
        GameScenes.Install();
        UnityAction<Scene, LoadSceneMode> add = (s, m) => { if (s.name == GameScenes.GameScene) scene?.Invoke(GameScenes.World); };
        SceneManager.sceneLoaded += add;
        SceneManager.LoadScene(GameScenes.LoaderScene);
        Engine.RunUntil(() => GameScenes.Ready || Time.time > 60f);
        SceneManager.sceneLoaded -= add;
        var end = Time.time + 1.2f;
        Engine.RunUntil(() => Time.time >= end);
        Assert.True(GameScenes.Ready);
        return GameScenes.World;
    }

    static void Press(string button)
    {
        var input = Rewired.ReInput.players.GetPlayer(0);
        input.SetButton(button, true);
        Engine.Step(1f / 30f);
        input.SetButton(button, false);
    }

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

    static T Ui<T>(Component parent = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    static T Screen<T>() where T : CompleteScreen
    {
        var screen = Ui<T>();
        screen.gameObject.SetActive(false);
        screen.blurMat = new Material((Shader)null);
        screen.cg = screen.gameObject.AddComponent<CanvasGroup>();
        return screen;
    }

    // The HUD's end screens (blank art): the monitor with its level and life screens.
    static CompleteMonitor Monitor()
    {
        var monitor = Ui<CompleteMonitor>();
        monitor.blurPanel = new GameObject("Blur");
        monitor.blurMat = new Material((Shader)null);
        var level = monitor.level = Screen<LevelComplete>();
        level.levelCup = Ui<Image>(level).transform;
        level.levelText = Ui<Text>(level);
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
        return monitor;
    }

    // The respawn point and the wheelchair a paid respawn puts the player in.
    static PlayerRespawner Respawner()
    {
        var respawner = new GameObject("PlayerRespawner").AddComponent<PlayerRespawner>();
        respawner.respawnPos = new GameObject("RespawnPoint").transform;
        respawner.respawnPos.position = new Vector3(10, 0, 5);
        respawner.chairPos = new GameObject("ChairPoint").transform;
        var chair = new GameObject("Wheelchair");
        chair.SetActive(false);
        chair.AddComponent<ObjectIdentifier>();
        respawner.chair = chair.AddComponent<Driveable>();
        typeof(Driveable).GetField("m_DisableColliders", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(respawner.chair, new GameObject[0]); // as Unity loads it
        return respawner;
    }
}
