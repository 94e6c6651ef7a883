/*
 * Connects gameplay events to Dialogue System Lua. Harvest, deal and sale events add to the Lua
 * counters weedGrown, dealsMade and salesMade and refresh the quest tracker. Four public methods
 * are exposed to Lua by name through reflection. Handlers and Lua functions are added in OnEnable
 * and removed in OnDisable.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace almost
{
    public class TaskManager : MonoBehaviour
    {
        public void OnEnable()
        {
            EventHandler.RegisterEvent<WeedObject>("OnWeedHarvested", OnWeedHarvest);
            EventHandler.RegisterEvent<Deal>("OnDealMade", OnDealMade);
            EventHandler.RegisterEvent<Deal>("OnSaleMade", OnSaleMade);
            // GetMethod looks methods up by name and exact parameter types, so renaming a method
            // or changing its signature leaves the lookup without a match.
            Lua.RegisterFunction("TaskComplete", this, GetType().GetMethod("OnTaskComplete", new[] { typeof(string) }));
            Lua.RegisterFunction("GetPromo", this, GetType().GetMethod("GetPromo", new[] { typeof(string) }));
            Lua.RegisterFunction("GetTotalCash", this, GetType().GetMethod("GetTotalCash", new System.Type[] { }));
            Lua.RegisterFunction("FinishTutorial", this, GetType().GetMethod("FinishTutorial", new System.Type[] { }));
        }
        public void OnDisable()
        {
            EventHandler.UnregisterEvent<WeedObject>("OnWeedHarvested", OnWeedHarvest);
            EventHandler.UnregisterEvent<Deal>("OnDealMade", OnDealMade);
            EventHandler.UnregisterEvent<Deal>("OnSaleMade", OnSaleMade);
            Lua.UnregisterFunction("TaskComplete");
            Lua.UnregisterFunction("GetPromo");
            Lua.UnregisterFunction("GetTotalCash");
            Lua.UnregisterFunction("FinishTutorial");
        }

        private void OnWeedHarvest(WeedObject obj)
        {
            // The yield is rounded to the nearest whole number first, so a yield of 2.6 adds 3.
            int val = Mathf.RoundToInt(obj.Data.growYield);
            // Lua numbers are doubles; the current value is read as an int, incremented and
            // written back as a double.
            DialogueLua.SetVariable("weedGrown", System.Convert.ToDouble(DialogueLua.GetVariable("weedGrown").asInt + val));
            DialogueManager.SendUpdateTracker();
        }
        private void OnDealMade(Deal obj)
        {
            DialogueLua.SetVariable("dealsMade", System.Convert.ToDouble(DialogueLua.GetVariable("dealsMade").asInt + 1));
            DialogueManager.SendUpdateTracker();
        }
        private void OnSaleMade(Deal obj)
        {
            DialogueLua.SetVariable("salesMade", System.Convert.ToDouble(DialogueLua.GetVariable("salesMade").asInt + 1));
            DialogueManager.SendUpdateTracker();
        }

        public void OnTaskComplete(string message)
        {

            // After a one-second delay, the message is shown with " COMPLETE!" appended, in green,
            // for two seconds, and a sound is played.
            SchedulerBase.Schedule(1,()=> {
                DialogueManager.ShowAlert(ColorString("#70FF8EFF", message + " COMPLETE!"), 2);
                DarkTonic.MasterAudio.MasterAudio.PlaySound("taskComplete");
            });
        }
        public double GetPromo(string shopID)
        {
            var shop = Singleton<MI>.Instance.GetShopByID(shopID);
            if(shop == null)
            {
                Debug.LogError("Shop by ID: " + shopID + " doesn't exist!");
                // An unknown shop ID is logged and 0 is returned, with no Lua variable set.
                return 0;
            }
            int val = shop.shopValues.GetValue(Value.Type.Popularity, -1);
            // The Popularity value (default -1) is stored under the shop ID followed by "Promo".
            DialogueLua.SetVariable(shopID + "Promo", val);
            DialogueManager.SendUpdateTracker();
            return val;
        }
        public double GetTotalCash()
        {
            // Copies the current cash into the Lua variable totalCash before returning it.
            DialogueLua.SetVariable("totalCash", Singleton<Main>.Instance.Cash);
            DialogueManager.SendUpdateTracker();
            return Singleton<Main>.Instance.Cash;
        }
        public void FinishTutorial()
        {
            // Main.OnLoaded reads this flag into XPDisabled, so XP stays enabled after a reload.
            ASS.Save("", "Tutorial", false);
            Singleton<Main>.Instance.XPDisabled = false;
            // Reports the current level to MissionManager right away.
            Singleton<MissionManager>.Instance.OnLevelUp(Singleton<Main>.Instance.Level);
        }

        string ColorString(string color, string price)
        {
            return "<color=" + color + ">" + price + "</color>";
        }
    }

}
