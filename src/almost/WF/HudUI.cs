/*
 * Keeps HUD text in sync with game messages. Cash-changed and resume-game-cash messages both
 * redraw cash from mr.Data, not from message data. Per-second messages show the long carried in
 * Data. XP messages set the level text and the progressor from XPData. Start draws cash once so it
 * is right before any message arrives.
 */
using UnityEngine;
using com.ootii.Messages;
using UnityEngine.UI;
using Doozy.Engine.Progress;

namespace almost.WF
{
    public class HudUI : MonoBehaviour
    {
        public MR mr;
        public Text cashText;
        public Text cashPerSecondText;
        public Text xpText;
        public Text levelText;
        public Progressor xpProgressor;
        void OnEnable()
        {
            MessageDispatcher.AddListener("onCashChanged", OnMakeMoney);
            MessageDispatcher.AddListener("onResumeGameCash", OnMakeMoney);
            MessageDispatcher.AddListener("onPerSecondChanged", OnPerSecondChanged);
            MessageDispatcher.AddListener("onXPChanged", OnXPChanged);            
        }

        void OnDisable()
        {
            MessageDispatcher.RemoveListener("onCashChanged", OnMakeMoney);
            MessageDispatcher.RemoveListener("onResumeGameCash", OnMakeMoney);
            MessageDispatcher.RemoveListener("onPerSecondChanged", OnPerSecondChanged);
            MessageDispatcher.RemoveListener("onXPChanged", OnXPChanged);
        }

        void Start()
        {
            UpdateHud();
        }

        void UpdateHud()
        {
            // Passing null works because OnMakeMoney never reads its message.
            OnMakeMoney(null);
        }        

        void OnMakeMoney(IMessage rMessage)
        {
            cashText.text = WFHelp.FormatedCashString(mr.Data.cash, 2);
        }

        void OnPerSecondChanged(IMessage rMessage)
        {
            // Data must be a boxed long; unboxing a boxed int with this cast fails.
            var cps = (long)rMessage.Data;
            cashPerSecondText.text = WFHelp.FormatedCashString(cps, 2);
        }


        void OnXPChanged(IMessage rMessage)
        {
            var xpData = (XPData)rMessage.Data;

            levelText.text = xpData.level.ToString();
            xpProgressor.SetValue(xpData.progress);
        }
    }
}
