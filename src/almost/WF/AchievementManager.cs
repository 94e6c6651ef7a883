/*
 * Counts gameplay events into running totals per stat type and passes each new total to the
 * achievements and leaderboards of that type. Each dispatcher handler turns its event into an
 * UpdateStat call. UpdateStat adds the change to that type's GameStat and then runs
 * CheckAchievements and UpdateLeaderboards. Totals are read from VSS under "AMS" on game load and
 * written back on save, along with every leaderboard's score. Any update that arrives before the
 * load message is dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;
using System.Linq;
using System;

namespace almost.WF
{
    public class AchievementManager : MonoBehaviour
    {

        /// <summary>
        /// Gate checked by UpdateStat. It is set only in OnLoaded, so events that fire before the
        /// game loads are not counted.
        /// </summary>
        private bool  IsReady { get; set; } = false;

        public List<Achievement> achievements = new List<Achievement>();
        public List<GameStat> stats = new List<GameStat>();

        public LeaderboardList leaderboardList;

        public enum Type { Cash, Merge, XP, LevelUp, UnlockProduct, PurchaseProduct, GetShelf, Tap, BoxOpen, ComboCount, ComboLength }

        void OnEnable()
        {
            MessageDispatcher.AddListener("onGameLoaded", OnLoaded);
            MessageDispatcher.AddListener("onGameReset", OnReset);
            MessageDispatcher.AddListener("onGameSave", OnSave);
            MessageDispatcher.AddListener("onSubmitScore", OnSubmitScore);
            MessageDispatcher.AddListener("revealAchievement", OnRevealAchievement);
            MessageDispatcher.AddListener("onTapPothead", OnTap);
            MessageDispatcher.AddListener("onMakeXP", OnXP);
            MessageDispatcher.AddListener("onMakeMoney", OnCash);
            MessageDispatcher.AddListener("onUnlockedProduct", OnUnlockedNew);
            MessageDispatcher.AddListener("onMergeProduct", OnMerge);
            MessageDispatcher.AddListener("onLevelUp", OnLevel);
            MessageDispatcher.AddListener("onBoxOpen", OnBoxOpen);
            MessageDispatcher.AddListener("onGotNewShelf", OnGotShelf);
            MessageDispatcher.AddListener("onComboEnd", OnComboEnd);
        }

        void OnDisable()
        {
            MessageDispatcher.RemoveListener("onGameLoaded", OnLoaded);
            MessageDispatcher.RemoveListener("onGameReset", OnReset);
            MessageDispatcher.RemoveListener("onGameSave", OnSave);
            MessageDispatcher.RemoveListener("onSubmitScore", OnSubmitScore);
            MessageDispatcher.RemoveListener("revealAchievement", OnRevealAchievement);
            MessageDispatcher.RemoveListener("onTapPothead", OnTap);
            MessageDispatcher.RemoveListener("onMakeXP", OnXP);
            MessageDispatcher.RemoveListener("onMakeMoney", OnCash);
            MessageDispatcher.RemoveListener("onUnlockedProduct", OnUnlockedNew);
            MessageDispatcher.RemoveListener("onMergeProduct", OnMerge);
            MessageDispatcher.RemoveListener("onLevelUp", OnLevel);
            MessageDispatcher.RemoveListener("onBoxOpen", OnBoxOpen);
            MessageDispatcher.RemoveListener("onGotNewShelf", OnGotShelf);
            MessageDispatcher.RemoveListener("onComboEnd", OnComboEnd);
        }

        /// <summary>
        /// Data must hold the achievement ID as a string. Only an achievement that is still hidden
        /// is unhidden, announced with a delay argument of 1.1 and followed by an immediate save
        /// request, so revealing it a second time does nothing.
        /// </summary>
        void OnRevealAchievement(IMessage rMessage)
        {
            string revealID = rMessage.Data as string;
            Achievement ach = achievements.FirstOrDefault(a => a.ID == revealID);
            if (ach != null && ach.IsHidden)
            {
                ach.IsHidden = false;
                MessageDispatcher.SendMessage(this, "onRevealAchievement", ach, 1.1f);
                MessageDispatcher.SendMessage("SaveGame", 0f);
            }
        }

        /// <summary>
        /// Drops all totals, and the zero-change pass then recreates one GameStat per type. Before
        /// load, UpdateStat ignores these calls, so the list stays empty.
        /// </summary>
        void OnReset(IMessage rMessage)
        {
            stats = new List<GameStat>();
            foreach (Type type in Enum.GetValues(typeof(Type)))
            {
                UpdateStat(type, 0);
            }
        }

        void OnSubmitScore(IMessage rMessage)
        {
            foreach (Leaderboard lb in leaderboardList.leaderboards)
            {
                lb.SubmitScore();
            }
        }

        void OnLoaded(IMessage message)
        {
            // The current list is passed as the default when nothing is stored, and the null check
            // below guards against Get returning null.
            stats = VSS.Get("AMS", stats);
            // Set before the zero-change pass below, because UpdateStat would otherwise ignore
            // those calls.
            IsReady = true;

            if (stats == null)
            {
                stats = new List<GameStat>();
            }

            // A zero change creates an entry for each missing type and replays the checks against
            // the loaded totals, so each leaderboard without the increment flag takes the stored
            // total again.
            foreach (Type type in Enum.GetValues(typeof(Type)))
            {
                UpdateStat(type, 0);
            }
            LoadCloudAchievementData();
        }

        public void OnSave(IMessage message)
        {
            VSS.Set("AMS", stats);
            foreach (Leaderboard lb in leaderboardList.leaderboards)
            {
                lb.Save();
            }
        }

        void OnBoxOpen(IMessage rMessage)
        {
            UpdateStat(Type.BoxOpen, 1);
        }

        void OnLevel(IMessage rMessage)
        {
            UpdateStat(Type.LevelUp, 1);
        }

        void OnMerge(IMessage rMessage)
        {
            UpdateStat(Type.Merge, 1);
        }

        void OnUnlockedNew(IMessage rMessage)
        {
            UpdateStat(Type.UnlockProduct, 1);
        }

        void OnCash(IMessage rMessage)
        {
            // Data must be a boxed long here and a boxed int in OnXP, because unboxing to any
            // other type throws InvalidCastException.
            UpdateStat(Type.Cash, (long)rMessage.Data);
        }

        void OnXP(IMessage rMessage)
        {
            UpdateStat(Type.XP, (int)rMessage.Data);
        }

        void OnTap(IMessage rMessage)
        {
            UpdateStat(Type.Tap, 1);
        }

        void OnGotShelf(IMessage rMessage)
        {
            UpdateStat(Type.GetShelf, 1);
        }

        void OnComboEnd(IMessage rMessage)
        {
            // Sender must be a ComboSystem. ComboLength adds up the lengths of finished combos,
            // while ComboCount counts how many combos finished.
            int comboCount= (rMessage.Sender as ComboSystem).comboCount;
            UpdateStat(Type.ComboLength, comboCount);
            UpdateStat(Type.ComboCount, 1);
        }

        /// <summary>
        /// Applies a signed change to one type's running total. Example: a stored Merge total of 4
        /// with a change of 1 becomes 5, so achievements get total 5 and Merge leaderboards get
        /// change 1 with total 5.
        /// </summary>
        public void UpdateStat(Type type, long change)
        {
            if (!IsReady) return;

            GameStat stat = stats.FirstOrDefault(item => item.type == type);
            if (stat == null)
            {
                stat = new GameStat
                {
                    type = type,
                    value = change
                };
                stats.Add(stat);
            }

            stat.value += change;

            CheckAchievements(type, stat.value);
            UpdateLeaderboards(type, change, stat.value);
        }

        void CheckAchievements(Type type, long total)
        {
            // Only achievements of this type that are neither unlocked nor hidden are given the
            // total.
            List<Achievement> achs = achievements.FindAll(item => item.type == type && !item.IsUnlocked && !item.IsHidden).ToList();
            foreach (Achievement ach in achs)
            {
                ach.Achieve(total);
            }
        }

        void UpdateLeaderboards(Type type, long change, long total)
        {
            // Each leaderboard of this type receives both values and keeps one of them according
            // to its increment flag.
            List<Leaderboard> items = leaderboardList.leaderboards.FindAll(item => item.type == type).ToList();
            foreach (Leaderboard item in items)
            {
                item.UpdateValues(change, total);
            }
        }

        private void LoadCloudAchievementData()
        {
        }
    }

    [Serializable]
    public class GameStat
    {
        public AchievementManager.Type type;
        public long value;
    }
}
