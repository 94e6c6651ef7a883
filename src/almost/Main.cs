/*
 * Keeps the player's cash, XP, level and play time in ObscuredInt/ObscuredFloat fields and raises
 * an event each time they change. The values are written out on the "OnSave" event and restored on
 * "OnLoaded". "OnGameReady" then broadcasts the restored values so listeners can show them. XP is
 * a running total; its setter raises the level each time that total crosses the threshold from
 * CalculateNextXP. The player object and its inventory are looked up once, on first use, and
 * cached.
 */
using BehaviorDesigner.Runtime;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using Opsive.Shared.Game;
using Opsive.Shared.Inventory;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.StateSystem;
using System;
using UnityEngine;

namespace almost
{
    public class Main : Singleton<Main>
    {
        ObscuredInt _m;
        ObscuredInt _x;
        ObscuredInt _l;
        ObscuredFloat _t;
        GameObject player;
        PlayerInventory playerInventory;
        public GameObject Player
        {
            get
            {
                if (player == null)
                {
                    // The GameObject is found by its "Player" tag; the Rigidbody lookup returns
                    // that same object.
                    player = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().gameObject;
                }
                return player;
            }
        }
        public static bool Simple = true;
        /// <summary>
        /// Loaded from the saved "Tutorial" flag, which defaults to true, so EarnXP ignores XP
        /// until FinishTutorial clears it.
        /// </summary>
        public bool XPDisabled { get; set; }
        [Header("XP LOGIC VARIABLES")]
        public float xpBase = 10;
        public float xpScale = 3;
        public float power = 2;

        protected override void Awake()
        {
            base.Awake();
            // Reserves room for 1000 tweeners and 1000 sequences up front.
            DG.Tweening.DOTween.SetTweensCapacity(1000, 1000);
        }

        private void Start()
        {
            Debug.LogError("Player ####### " + Player);
            // The player is published to GlobalVariables before ASS.AutoLoad is called.
            GlobalVariables.Instance.SetVariableValue("Player", Player);
            ASS.AutoLoad();
        }
        private void OnEnable()
        {
            EventHandler.RegisterEvent("OnSave", OnSave);
            EventHandler.RegisterEvent("OnLoaded", OnLoaded);
            EventHandler.RegisterEvent("OnGameReady", OnReady);
        }
        private void OnDisable()
        {
            EventHandler.UnregisterEvent("OnSave", OnSave);
            EventHandler.UnregisterEvent("OnLoaded", OnLoaded);
            EventHandler.UnregisterEvent("OnGameReady", OnReady);
        }

        private void OnSave()
        {
            int mKey;
            int mEncrypted = _m.GetEncrypted(out mKey);
            int lKey;
            int lEncrypted = _l.GetEncrypted(out lKey);
            int xKey;
            int xEncrypted = _x.GetEncrypted(out xKey);
            // For each of cash, level and XP (in that order), the key is stored before the
            // encrypted value, and a constant is appended last. OnLoaded reads them back by those
            // positions.
            ASS.Save("ws3", "dildo", new int[] { mKey, mEncrypted, lKey, lEncrypted, xKey, xEncrypted, 420 });
            // The same three values are also saved in plain form as cash, XP, level under two
            // keys; the fallback load reads only "ws".
            ASS.Save("", "ws3", new int[] { Cash, XP, Level });
            ASS.Save("", "ws", new int[] { Cash, XP, Level });
            ASS.Save("", "time", (float)Time);
            ASS.Save("", "date", System.DateTime.Now.ToString());
        }
        private void OnLoaded()
        {
            var dildo = ASS.Load<int[]>("ws3", "dildo");
            XPDisabled = ASS.Load("", "Tutorial", true);
            if (dildo != null)
            {
                // SetEncrypted takes the value first and the key second, so index 1 pairs with
                // index 0. This path writes the fields directly, skipping the setters, their
                // events and the level-up loop.
                _m.SetEncrypted(dildo[1], dildo[0]);
                _l.SetEncrypted(dildo[3], dildo[2]);
                _x.SetEncrypted(dildo[5], dildo[4]);
            }
            else
            {
                var val = ASS.Load("", "ws", new int[] { 0, 0, 1 });
                Cash = val[0];
                // Level is set before XP, so the XP setter's level-up loop compares against the
                // loaded level. The default {0, 0, 1} starts a fresh game at level 1.
                Level = val[2];
                XP = val[1];
            }
            Time = ASS.Load<float>("", "time");
        }

        private void OnReady()
        {
            EventHandler.ExecuteEvent("OnCashChanged", Singleton<MI>.Instance.shops[1]);
            EventHandler.ExecuteEvent("OnLevelChanged", Level);
            GetXPString();
            EventHandler.ExecuteEvent("OnXPChanged", GetXPString(), GetXPPercent());
            SchedulerBase.Schedule(0.1f, () => {
                GetXPString();
                // Zero is passed in so the XP setter runs again after listeners are ready. It
                // re-raises OnXPChanged and applies any pending level-ups, unless XPDisabled is
                // set.
                EarnXP(null,0);
            });
        }

        /// <summary>
        /// The event carries shops[1] from MI, not the cash amount.
        /// </summary>
        public int Cash { get => _m; set { _m = value; EventHandler.ExecuteEvent("OnCashChanged", Singleton<MI>.Instance.shops[1]); } }

        public int XP
        {
            get => _x;
            set
            {
                // Example with the default fields (xpBase 10, xpScale 3, power 2): the thresholds
                // are about 90 for level 1, 366 for level 2 and 837 for level 3. Setting XP to 400
                // at level 1 therefore raises Level to 3.
                while (value >= CalculateNextXP(Level))
                {
                    Level++;
                }
                _x = value;
                EventHandler.ExecuteEvent("OnXPChanged", GetXPString(), GetXPPercent());
            }
        }
        public int Level
        {
            get => _l;
            set
            {
                // OnLevelUp fires only when the level rises; OnLevelChanged fires on every
                // assignment.
                if (value > _l)
                {
                    _l = value;
                    EventHandler.ExecuteEvent("OnLevelUp", value);
                }
                _l = value;
                EventHandler.ExecuteEvent("OnLevelChanged", value);
            }
        }

        public ObscuredFloat Time { get => _t; set => _t = value; }

        public bool SpendCash(int price)
        {
            // Cash is deducted only when it covers the full price; the bool reports whether it
            // was.
            if (Cash >= price)
            {
                Cash -= price;
                return true;
            }
            return false;
        }
        public void EarnCash(int price)
        {
            Cash += price;
        }

        public void EarnXP(GameObject from, int xp)
        {
            if(XPDisabled)
                return;
            // The amount is first passed through HighManager's GetXP; the returned value is what
            // is added and reported.
            xp = Singleton<HighManager>.Instance.GetXP(xp);
            XP += xp;
            if (from != null)
            {
                // OnStatChanged is raised only when a source object is given.
                EventHandler.ExecuteEvent("OnStatChanged", from, Stat.Type.XP, xp, XP);
            }
        }
        
        public string GetXPString()
        {
            float next = CalculateNextXP(Level);
            float prev = CalculateNextXP(Level - 1);
            // Progress within the current level: at level 2 with 200 XP this gives 200-90 over
            // 366-90, i.e. "110/276".
            return (XP - prev).ToString() + "/" + (next - prev).ToString();
        }
        public float GetXPPercent()
        {
            float next = CalculateNextXP(Level);
            float prev = CalculateNextXP(Level - 1);
            // The same progress as a fraction, for example 110/276 ≈ 0.40.
            return ((XP - prev) / (next - prev));
        }
        private int CalculateNextXP(int level)
        {
            // Cumulative XP needed to pass `level`: (level × xpScale) raised to power + 0.005 ×
            // level, times xpBase, truncated to int. The exponent grows by 0.005 per level.
            return (int)((Mathf.Pow((level * xpScale), power + (level * 0.005f))) * xpBase);
        }

        public int GetXPForLevel(int level)
        {
            var next = CalculateNextXP(level);
            var prev = CalculateNextXP(level - 1);
            // XP span of one level; for level 2 this is 366 - 90 = 276.
            return next - prev;
        }
        public InventoryContainer Inventory
        {
            get
            {
                if (playerInventory == null)
                {
                    playerInventory = Player.GetCachedComponent<PlayerInventory>();
                }
                // Returns the active inventory of the cached PlayerInventory.
                return playerInventory.ActiveInventory;
            }
        }
        public void DisableInput(bool isDisable)
        {

            // Passing true shows the mouse and turns gameplay input off; false reverses both.
            StateManager.SetState(Player, "ShowMouse", isDisable);
            EventHandler.ExecuteEvent(Player, "OnEnableGameplayInput", !isDisable);
        }

        private void GetXPLevels()
        {
            // Logs the span for levels 0 through 49.
            for (int i = 0; i < 50; i++)
            {
                Debug.Log(i.ToString() + " XP required: " + GetXPForLevel(i));
            }
        }
    }

}
