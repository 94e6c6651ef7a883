/*
 * Owns the player's cash and XP totals, both stored in mr.Data. Awake builds the item database.
 * OnEnable registers this object as mr.game and subscribes to money, XP, reward, load and reset
 * messages. Setting Cash broadcasts onCashChanged, and setting XP runs LevelLogic, which reports
 * progress and level-ups. If no load message has arrived 0.1 s into Start, one is sent here so the
 * stored values are still broadcast.
 */
using System.Collections;
using System.Collections.Generic;
using com.ootii.Messages;
using UnityEngine;

namespace almost.WF
{
    public class WeedFactory : MonoBehaviour
    {

        public MR mr;
        public LevelLogic xp;

        private bool isLoaded = false;

        private void Awake()
        {
            mr.db.Setup();
        }

        IEnumerator Start()
        {
            yield return new WaitForSeconds(0.1f);
            if (!isLoaded)
                MessageDispatcher.SendMessage("onGameLoaded", 0f);
        }

        void OnEnable()
        {
            mr.game = this;
            MessageDispatcher.AddListener("onMakeMoney", OnMakeMoney);
            MessageDispatcher.AddListener("onSpendMoney", OnSpendMoney);
            MessageDispatcher.AddListener("onMakeXP", OnMakeXP);
            MessageDispatcher.AddListener("onReward", OnReward);
            MessageDispatcher.AddListener("onGameLoaded", OnGameLoaded);
            MessageDispatcher.AddListener("onGameReset", OnGameReset);
        }

        void OnDisable()
        {
            MessageDispatcher.RemoveListener("onMakeMoney", OnMakeMoney);
            MessageDispatcher.RemoveListener("onSpendMoney", OnSpendMoney);
            MessageDispatcher.RemoveListener("onMakeXP", OnMakeXP);
            MessageDispatcher.RemoveListener("onReward", OnReward);
            MessageDispatcher.RemoveListener("onGameLoaded", OnGameLoaded);
            MessageDispatcher.RemoveListener("onGameReset", OnGameReset);
        }

        private void OnGameLoaded(IMessage rMessage)
        {
            // Assigning the stored values back through the setters makes them broadcast to
            // listeners and lets LevelLogic apply any pending level-ups.
            XP = mr.Data.xp;
            Cash = mr.Data.cash;
            isLoaded = true;
        }

        private void OnGameReset(IMessage rMessage)
        {
            XP = 0;
            Cash = 0;
            isLoaded = false;
        }

        private void OnMakeXP(IMessage message)
        {
            // The data is unboxed as an int, so senders must pass an int.
            int xp = (int)message.Data;
            XP += xp;

            MessageDispatcher.SendMessage(this, "playSFX", "earnXP", 0);
        }

        private void OnMakeMoney(IMessage message)
        {
            long cash = (long)message.Data;
            Cash += cash;
        }

        private void OnSpendMoney(IMessage message)
        {
            long cash = (long)message.Data;
            Cash -= cash;

            MessageDispatcher.SendMessage(this, "playSFX", "buy", 0);
        }

        private void OnReward(IMessage message)
        {
            // Only positive cash rewards are applied; this handler does not use any other reward
            // contents.
            LevelReward getLevelReward = message.Data as LevelReward;
            if (getLevelReward.cash > 0)
                Cash += getLevelReward.cash;
        }

        public long Cash
        {
            get
            {
                return mr.Data.cash;
            }
            set
            {
                mr.Data.cash = value;
                MessageDispatcher.SendMessage(this, "onCashChanged", mr.Data.cash, 0);
            }
        }

        public int XP
        {
            get
            {
                return mr.Data.xp;
            }
            set
            {
                // One assignment can raise several levels if the new total passes successive
                // thresholds.
                xp.SetXP(mr.Data, value);
            }
        }

        private void ForceLevelUp()
        {
            // Raises the level by one without changing XP.
            xp.DoLevelUp(mr.Data);
        }
    }
}
