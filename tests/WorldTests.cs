using System;
using System.Collections.Generic;
using System.Reflection;
using almost;
using BehaviorDesigner.Runtime;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Traits;
using PathologicalGames;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.OpsiveUCCSupport;
using Tayx.Graphy;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;
using EventHandler = Opsive.Shared.Events.EventHandler;

// Jobs 43–49: world and NPC life, with NPCs, pools and spawners made in code as a scene holds them (blank art).
public class WorldTests
{
    // Starts the game as the host does, adding `extra` to the game scene right after its objects are made (before "OnGameReady").
    static GameWorld Start(Action<GameWorld> extra = null)
    {
        GameScenes.StartFromLoader();
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> add = (s, m) => { if (s.name == GameScenes.GameScene) extra?.Invoke(GameScenes.World); };
        SceneManager.sceneLoaded += add;
        Engine.RunUntil(() => GameScenes.Ready || Time.time > 60f);
        SceneManager.sceneLoaded -= add;
        Engine.RunUntil(() => false, maxFrames: 40);
        return GameScenes.World;
    }

    static void Run(float seconds) { float end = Time.time + seconds; Engine.RunUntil(() => Time.time >= end); }

    // A pooled NPC as the pool holds it: inactive, with its tree, locomotion, agent and health.
    static NPC Npc(string name, Transform parent)
    {
        var go = new GameObject(name) { tag = "NPC" };
        go.SetActive(false);
        go.transform.SetParent(parent);
        go.AddComponent<Rigidbody>();
        go.AddComponent<BehaviorTree>().ExternalBehavior = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
        go.AddComponent<UltimateCharacterLocomotion>();
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Animator>();
        go.AddComponent<AttributeManager>().AddAttribute("Health", 10).MaxValue = 10;
        go.AddComponent<Health>();
        var npc = go.AddComponent<NPC>();
        npc.npcData = new NPCData();
        return npc;
    }

    // A pre-generated pool of `count` NPCs, with the spawner and pool manager of the game scene (cap levels by quality).
    static NPCPool Pool(string prefix, int count)
    {
        var root = new GameObject("NPCs");
        root.SetActive(false);
        T Add<T>() where T : Component { var go = new GameObject(typeof(T).Name); go.transform.SetParent(root.transform); return go.AddComponent<T>(); }
        var group = ScriptableObject.CreateInstance<NPCGroup>();
        group.spawnProbability = 10;
        var settings = ScriptableObject.CreateInstance<PoolSettings>();
        settings.npcSettings = group; settings.generated = true;
        var pool = Add<NPCPool>();
        pool.poolSettings = settings; pool.spawned = new List<NPC>(); pool.despawned = new List<NPC>();
        for (int i = 0; i < count; i++) pool.despawned.Add(Npc(prefix + i, pool.transform));
        settings.npcs = pool.despawned.ConvertAll(n => n.gameObject).ToArray();
        var manager = Add<NPCPoolManager>();
        manager.npcPoolParent = pool.gameObject; manager.hoodParent = new GameObject("Hoods");
        var spawner = Add<NPCSpawner>();
        spawner.npcLevels = new List<MaxNPCCount> { new MaxNPCCount { fps = 60, range = new Vector2(1, 9) }, new MaxNPCCount { fps = 60, range = new Vector2(3, 9) } };
        spawner.qualitySetting = GameSettingManager.Instance.GetSetting(Setting.Type.Quality);
        Add<GraphyManager>();
        Add<WaypointManager>();
        var names = Add<NameGenerator>();
        names.maleAsset = new TextAsset("JOHN DOE\nMIKE"); names.femaleAsset = new TextAsset("ANNA"); names.lastAsset = new TextAsset("SMITH\nJONES");
        root.SetActive(true);
        return pool;
    }

    // The junkies event on its manager, as the game scene holds them: a sure roll every 10 s, one junkie from its own pool.
    static NPCEventJunkies Junkies(GameWorld g)
    {
        var go = new GameObject("NPCEvents");
        go.SetActive(false);
        var manager = go.AddComponent<NPCEventManager>();
        var junkies = go.AddComponent<NPCEventJunkies>();
        junkies.id = "junkies"; junkies.probability = 100; junkies.checkInterval = 10; junkies.range = new Vector2(1, 1);
        junkies.data = new NPCEventData();
        junkies.pool = Pool("Junkie", 2); junkies.target = g.Home.transform;
        manager.events.Add(junkies);
        go.SetActive(true);
        return junkies;
    }

    // Enviro's sky at `hour` with two weathers, its events wired to the listener (as the scene's Enviro events are), the saver and a street light.
    static Light Enviro(float hour, string weather)
    {
        var go = new GameObject("Enviro");
        var mgr = go.AddComponent<EnviroSkyMgr>();
        foreach (var n in new[] { "Clear", "Rain" }) { var p = ScriptableObject.CreateInstance<EnviroWeatherPreset>(); p.Name = n; mgr.Weather.weatherPresets.Add(p); }
        mgr.SetTimeOfDay(hour);
        mgr.ChangeWeather(weather);
        var listener = go.AddComponent<EnviroEventListener>();
        mgr.OnNightTime += listener.OnNight; mgr.OnDayTime += listener.OnDay;
        go.AddComponent<EnviroSaver>();
        var lamp = new GameObject("StreetLight").AddComponent<StreetLight>();
        lamp.light = lamp.gameObject.AddComponent<Light>();
        lamp.light.enabled = false;
        return lamp.light;
    }

    // A timed spawner of pickups from its SpawnPool, checking every `every` s for a gap of every..maxGap s, with `spots` free locations.
    static TimedSpawner Pickups(int every, int maxGap, int most, int spots)
    {
        for (int i = 0; i < spots; i++) new GameObject("Spot" + i).AddComponent<RandomSpawnLocation>().transform.position = new Vector3(i * 10, 0, 5);
        var prefab = new GameObject("Gift");
        prefab.SetActive(false);
        prefab.AddComponent<SpawnedObjectBase>().interactMessage = "Pick up";
        var go = new GameObject("GiftSpawner");
        go.SetActive(false);
        var spawner = go.AddComponent<TimedSpawner>();
        spawner.managerID = "gifts"; spawner.prefabs = new List<GameObject> { prefab };
        spawner.spawnFrequency = new Vector2Int(every, maxGap); spawner.spawnQuantity = new Vector2Int(1, most);
        spawner.pool = new GameObject("Gifts").AddComponent<SpawnPool>();
        go.SetActive(true);
        return spawner;
    }

    // A road of 40 m segments along +z at x=500 (spawn points every 10 m) and the scene's CarSpawner with its car pool.
    static CarSpawner Road()
    {
        var root = new GameObject("Traffic");
        root.SetActive(false);
        var car = new GameObject("Car") { tag = "Vehicle" };
        car.SetActive(false);
        car.AddComponent<CarPath>();
        var spawner = new GameObject("CarSpawner").AddComponent<CarSpawner>();
        spawner.transform.SetParent(root.transform);
        spawner.prefabs = new[] { car };
        spawner.pool = new GameObject("Cars").AddComponent<SpawnPool>();
        spawner.quality = GameSettingManager.Instance.GetSetting(Setting.Type.Quality);
        spawner.maxCarCount = 5;
        spawner.spawnPointParent = root.transform;
        CarWaypoint last = null;
        foreach (var z in new[] { 120, 80, 40, 0 })
        {
            var go = new GameObject("Road" + z);
            go.transform.SetParent(root.transform);
            go.transform.position = new Vector3(500, 0, z);
            go.AddComponent<MeshRenderer>();
            var wp = go.AddComponent<CarWaypoint>();
            wp.spawnerSpacing = 10;
            if (last != null) wp.connectedWaypoints.Add(last);
            last = wp;
        }
        root.SetActive(true);
        return spawner;
    }

    static Waypoint Waypoint(Vector3 at)
    {
        var go = new GameObject("Waypoint");
        go.SetActive(false);
        go.AddComponent<MeshRenderer>();
        var wp = go.AddComponent<Waypoint>();
        wp.transform.position = at;
        go.SetActive(true);
        return wp;
    }

    [Fact]
    public void Job43_PlayerNearsZone_SpawnsNamedPedestriansUpToTheCap()
    {
        GameScenes.Fresh();
        NPCPool pool = null;
        var w = Start(g => pool = Pool("Dude", 6));
        var zone = new GameObject("Zone").AddComponent<SpawnZone>();
        zone.waypoints.Add(Waypoint(new Vector3(300, 0, 300)));
        Engine.Step(1 / 30f);

        zone.OnTriggerEnter(new GameObject("EnterZone") { tag = "EnterZone" }.AddComponent<BoxCollider>());
        Run(5);

        // Quality "High" (index 2) is past the levels: the last level, 30 fps under its 60 → range.x 3, and the cap lets one more in.
        Assert.Equal(4, NPCSpawner.Instance.SpawnedNPCCount);
        Assert.Equal(4, pool.spawned.Count);
        var npc = pool.spawned[0];
        Assert.True(npc.gameObject.activeSelf);
        Assert.Equal(NPC.Gender.Male, npc.gender);
        Assert.Matches("^[A-Z][a-z]+ [A-Z][a-z]+$", npc.npcData.npcName);
        Assert.Equal(new Vector3(300, 0.01f, 300), npc.transform.position);
    }

    [Fact]
    public void Job43_NpcCap_FollowsTheQualitySettingsLevelAndTheFrameRate()
    {
        GameScenes.Fresh();
        Start(g => Pool("Dude", 12));
        var spawner = NPCSpawner.Instance;
        var quality = GameSettingManager.Instance.GetSetting(Setting.Type.Quality);
        void Quality(int index) { quality.Index = index; EventHandler.ExecuteEvent("OnSettingChanged", quality); }
        var zone = new GameObject("Zone").AddComponent<SpawnZone>();
        zone.waypoints.Add(Waypoint(new Vector3(300, 0, 300)));
        Quality(0);
        zone.KeepActive = true;
        Run(5);
        Assert.Equal(2, spawner.SpawnedNPCCount); // level 0 at 30 fps (under its 60): range.x 1, and one past it

        Quality(1);
        Run(5);
        Assert.Equal(4, spawner.SpawnedNPCCount); // level 1: 3, and one past it

        spawner.npcLevels[1].fps = 20;
        Run(5);
        Assert.Equal(5, spawner.SpawnedNPCCount); // 30 fps is 1/6 of the way from 20 to 80: 3 + 6/6 = 4, and one past it
    }

    [Fact]
    public void Job44_TalkToNpc_DialogueLuaDrivesItsTree_AndLuaStateSavesAndLoads()
    {
        GameScenes.Fresh();
        NPCPool pool = null;
        var w = Start(g => pool = Pool("Chick", 1));
        w.game.AddComponent<NPCLuaFunctions>();
        w.game.AddComponent<DialogSystemSaveES3>();
        new GameObject("Head").transform.SetParent(w.player.transform);
        w.player.AddComponent<Animator>().SetBoneTransform(HumanBodyBones.Head, w.player.transform.Find("Head"));
        var npc = pool.SpawnNPC();
        npc.gameObject.AddComponent<DialogueSystemTriggerInteractableTarget>().conversation = "Customer";

        npc.Interact(w.player);
        Assert.Equal("Customer", DialogueManager.instance.ActiveConversations[0].conversationTitle);
        Lua.Run("BTSetBool(\"finished\", true)");
        Assert.True(npc.isFinished);
        DialogueManager.instance.StopConversation();
        Assert.False(npc.IsInteracting);

        DialogueLua.SetVariable("MetChick", true);
        ASS.AutoSave();
        DialogueLua.SetVariable("MetChick", false);
        ASS.AutoLoad();
        Assert.True(DialogueLua.GetVariable("MetChick").asBool);
    }

    [Fact]
    public void Job45_EventCheckOnGameReady_SpawnsJunkies_AndTheirDespawnStopsAndSavesTheEvent()
    {
        GameScenes.Fresh();
        NPCEventJunkies junkies = null;
        var w = Start(g => junkies = Junkies(g));
        Run(10);

        Assert.True(junkies.data.isActive);
        var junkie = Assert.Single(junkies.npcs);
        Assert.False(junkie.CanDespawn);
        junkie.GetComponent<Health>().Damage(50, junkie.transform.position, Vector3.forward, 1, w.player);
        junkie.Despawn();

        Assert.False(junkies.data.isActive);
        Assert.False(junkie.gameObject.activeSelf);
        ASS.AutoSave();
        Assert.Equal(junkies.data.lastActive, ASS.Load<NPCEventData>("EV", "junkies").lastActive);
        Assert.True(junkies.data.lastActive > 0);
    }

    [Fact]
    public void Job45_EventCheck_StartsOnlyAboveChillAndOnAPassingRoll()
    {
        GameScenes.Fresh();
        NPCEventJunkies junkies = null;
        Start(g => junkies = Junkies(g));
        var difficulty = GameSettingManager.Instance.GetSetting(Setting.Type.Difficulty);
        difficulty.Index = 0;
        Run(30);
        Assert.False(junkies.data.isActive);

        difficulty.Index = 1;
        junkies.probability = 0;
        Run(30);
        Assert.False(junkies.data.isActive);

        junkies.probability = 100;
        Run(10);
        Assert.True(junkies.data.isActive);
    }

    [Fact]
    public void Job47_NightOnGameReady_LightsStreetLamps_AndTimeAndWeatherAreRestored()
    {
        string path = GameScenes.Fresh();
        Light lamp = null;
        Start(g => lamp = Enviro(22, "Clear"));
        Assert.True(lamp.enabled);
        EnviroSkyMgr.instance.SetTimeOfDay(7);
        Assert.False(lamp.enabled);
        EnviroSkyMgr.instance.ChangeWeather("Rain");
        ASS.AutoSave();

        GameScenes.Fresh(path);
        Start(g => lamp = Enviro(12, "Clear"));
        Assert.Equal(7f, EnviroSkyMgr.instance.GetTimeOfDay());
        Assert.Equal("Rain", EnviroSky.instance.Weather.currentActiveWeatherPreset.Name);
        Assert.False(lamp.enabled);
    }

    [Fact]
    public void Job48_DriveV2_EntersTheVehicle_DrivesItOnInput_AndStopDriveGetsOut()
    {
        GameScenes.Fresh();
        var w = Start();
        w.player.AddComponent<Animator>();
        var drive = w.player.GetComponent<UltimateCharacterLocomotion>().AddAbility<DriveV2>();
        var go = new GameObject("Dolphin");
        go.SetActive(false);
        var ride = go.AddComponent<DriveableShip>();
        typeof(Driveable).GetField("m_DisableColliders", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ride, new GameObject[0]);
        go.AddComponent<DriveableUserControl>();
        go.SetActive(true);
        var seen = new List<string>();
        EventHandler.RegisterEvent(go, "OnEnteredDriveable", () => seen.Add("in"));
        EventHandler.RegisterEvent(go, "OnExitedDriveable", () => seen.Add("out"));

        drive.StartAbility(ride);
        Run(2.5f);
        Assert.Same(w.player, ride.Character);
        var input = Rewired.ReInput.players.GetPlayer(0);
        input.SetAxis("Vertical", 1);
        Run(1);
        input.SetAxis("Vertical", 0);
        Assert.True(go.transform.position.z > 1);

        ScriptableObject.CreateInstance<ActionStopDrive>().StartAction(w.player, go);
        Run(2.5f);
        Assert.Null(ride.Character);
        Assert.False(ride.Taken || drive.IsActive);
        Assert.Equal(new[] { "in", "out" }, seen);
    }

    [Fact]
    public void Job49_PlayerKillsAnNpc_RaisesOnKilled_CompletingAKillMission_AndPaysXP()
    {
        GameScenes.Fresh();
        NPCPool pool = null;
        var w = Start(g => pool = Pool("Dude", 1));
        var npc = pool.SpawnNPC();
        var killed = npc.gameObject.AddComponent<NPCOnKilledEvent>();
        killed.onKilledEventID = "shoplifter"; killed.xpReward = 5;
        var mission = ScriptableObject.CreateInstance<MissionKill>();
        mission.name = "StopAShoplifter"; mission.actionID = "shoplifter";
        mission.requirements.Add(new MissionRequirement { inventoryItem = new InventoryItem(w.bud, 1, 1) });
        mission.rewards.Add(new MissionReward { type = MissionReward.Type.Cash, amount = 50 });
        w.main.XPDisabled = false; // past the tutorial, as TaskManager leaves it
        w.Home.missions.missions.Add(mission);
        mission.Setup(w.Home.missions);
        int cash = w.main.Cash, xp = 0;
        EventHandler.RegisterEvent<int>(w.player, "EarnXP", x => xp += x);

        npc.GetComponent<Health>().Damage(50, npc.transform.position, Vector3.forward, 1, w.player);

        Assert.True(mission.IsComplete);
        Assert.Equal(cash + 50, w.main.Cash);
        Assert.Equal(5, xp);
        Assert.True(npc.CanDespawn);
    }

    [Fact]
    public void Job46_TimedSpawner_SpawnsAtAFreeSpotOnGameReady_PickupFreesIt_AndTheSpawnTimeIsSaved()
    {
        GameScenes.Fresh();
        TimedSpawner spawner = null;
        var w = Start(g => spawner = Pickups(3, 4, 3, 1));
        var gift = Assert.Single(spawner.GetComponentsInChildren<SpawnedObjectBase>());
        var spot = UnityEngine.Object.FindObjectOfType<RandomSpawnLocation>();
        Assert.True(spot.IsTaken);
        Assert.Equal(spot.transform.position, gift.transform.position);

        gift.Interact(w.player);
        Assert.False(spot.IsTaken);
        Run(3);
        Assert.True(spot.IsTaken);
        ASS.AutoSave();
        Assert.InRange(ASS.Load("SP", "gifts", -1f), 1f, Singleton<almost.TM>.Instance.Time);
    }

    [Fact]
    public void Job46_PickingUpAPresent_GivesWeedOrSeeds_AndRaisesOnPresentPickup()
    {
        GameScenes.Fresh();
        var w = Start();
        var go = new GameObject("PresentSpawner");
        go.SetActive(false);
        var santa = go.AddComponent<PresentSpawner>();
        santa.managerID = "presents"; santa.strains = new BI[] { w.bud };
        santa.pool = new GameObject("Presents").AddComponent<SpawnPool>();
        santa.pool.CreatePrefabPool(new PrefabPool(new GameObject("presentFX").transform));
        go.SetActive(true);
        var prefab = new GameObject("present");
        prefab.SetActive(false);
        var present = santa.pool.Spawn(prefab.AddComponent<SpawnedObjectBase>().transform).GetComponent<SpawnedObjectBase>();
        santa.SetupObjectLogic(present.gameObject, new GameObject("Spot").AddComponent<RandomSpawnLocation>()); // as its spawn (held to Dec 14–31) does
        bool raised = false;
        EventHandler.RegisterEvent("OnPresentPickup", () => raised = true);
        var bag = w.player.GetComponent<PlayerInventory>().ActiveInventory;

        present.Interact(w.player);

        Assert.True(raised);
        Assert.True(bag.Quantity(w.bud) + bag.Quantity(w.seed) > 0);
        Assert.False(present.gameObject.activeSelf);
    }

    [Fact]
    public void Job46_TimedSpawner_WaitsItsGapBetweenSpawns_UpToItsQuantity()
    {
        GameScenes.Fresh();
        TimedSpawner spawner = null;
        Start(g => spawner = Pickups(2, 3, 2, 3));
        int Out() => spawner.GetComponentsInChildren<SpawnedObjectBase>().Length;
        var clock = Singleton<almost.TM>.Instance;
        clock.StopAllCoroutines(); // the game clock stands still but for the test's moves
        Run(2.5f);
        Assert.Equal(1, Out());
        clock.Time += 5;
        Run(2);
        Assert.Equal(2, Out());
        clock.Time += 5;
        Run(2);
        Assert.Equal(2, Out());
    }

    [Fact]
    public void Job43_PlayerNearsACarSpawnpoint_APooledCarSpawnsHeadingDownTheRoad()
    {
        GameScenes.Fresh();
        CarSpawner cars = null;
        Start(g => cars = Road());
        var points = cars.transform.parent.GetComponentsInChildren<CarSpawnpoint>();
        Assert.Equal(12, points.Length);
        var point = Array.Find(points, p => p.transform.position.z == 10);

        point.SendMessage("OnTriggerEnter", new GameObject("CarSpawn") { tag = "CarSpawn" }.AddComponent<SphereCollider>());
        Run(2);

        Assert.Equal(1, cars.carCount);
        var car = cars.GetComponentInChildren<CarPath>();
        Assert.Equal(point.transform.position + Vector3.up * 0.2f, car.transform.position);
        Assert.Equal(new Vector3(500, 0, 80), car.targetPosition); // set to the next waypoint, then CarPath.Start moves on once more
    }
}
