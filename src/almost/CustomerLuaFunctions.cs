/*
 * Exposes the current customer NPC's deal state to Dialogue System Lua scripts. Whenever an
 * "OnDialog" event fires with an NPC, the component stores it with an `as NPCCustomer` cast, and
 * the registered Lua functions then read from or act on that stored customer. The Lua names are
 * registered in OnEnable and removed in OnDisable, so they exist only while the component is
 * enabled. Every function first checks for a missing customer and returns a fallback value or does
 * nothing.
 */
using PixelCrushers.DialogueSystem;
using Opsive.Shared.Events;
using System;
using UnityEngine;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class CustomerLuaFunctions : MonoBehaviour
    {
        /// <summary>
        /// Set by OnDialog; the cast leaves it null when the dialog NPC is not an NPCCustomer, and
        /// every function treats that as having no customer.
        /// </summary>
        public NPCCustomer npc;

        private void OnEnable()
        {
            EventHandler.RegisterEvent<NPC>("OnDialog", OnDialog);
            Lua.RegisterFunction("DealResult", this, SymbolExtensions.GetMethodInfo(() => DealResult()));
            Lua.RegisterFunction("IsGoingToShop", this, SymbolExtensions.GetMethodInfo(() => IsGoingToShop()));
            Lua.RegisterFunction("IsInShop", this, SymbolExtensions.GetMethodInfo(() => IsInShop()));
            Lua.RegisterFunction("IsLikedSample", this, SymbolExtensions.GetMethodInfo(() => IsLikedSample()));
            Lua.RegisterFunction("WantsToBuy", this, SymbolExtensions.GetMethodInfo(() => WantsToBuy()));
            Lua.RegisterFunction("IsGoToShop", this, SymbolExtensions.GetMethodInfo(() => IsGoToShop()));
            Lua.RegisterFunction("IsGotProduct", this, SymbolExtensions.GetMethodInfo(() => IsGotProduct()));
            Lua.RegisterFunction("TrySell", this, SymbolExtensions.GetMethodInfo(() => TrySell()));
            Lua.RegisterFunction("GetWantedQuantity", this, SymbolExtensions.GetMethodInfo(() => GetWantedQuantity()));
            // The Lua name GetSalePrice maps to the C# method GetPrice, so dialogue scripts must
            // call it by the Lua name.
            Lua.RegisterFunction("GetSalePrice", this, SymbolExtensions.GetMethodInfo(() => GetPrice()));
            Lua.RegisterFunction("OnReject", this, SymbolExtensions.GetMethodInfo(() => OnReject()));
            Lua.RegisterFunction("GoToShop", this, SymbolExtensions.GetMethodInfo(() => GoToShop()));
        }

        private void OnDisable()
        {
            // Each name removed here mirrors one registered in OnEnable, and the two lists must be
            // kept in step when functions are added.
            EventHandler.UnregisterEvent<NPC>("OnDialog", OnDialog);
            Lua.UnregisterFunction("DealResult");
            Lua.UnregisterFunction("IsGoingToShop");
            Lua.UnregisterFunction("IsInShop");
            Lua.UnregisterFunction("IsLikedSample");
            Lua.UnregisterFunction("WantsToBuy");
            Lua.UnregisterFunction("IsGoToShop");
            Lua.UnregisterFunction("IsGotProduct");
            Lua.UnregisterFunction("TrySell");
            Lua.UnregisterFunction("GetWantedQuantity");
            Lua.UnregisterFunction("GetSalePrice");
            Lua.UnregisterFunction("OnReject");
            Lua.UnregisterFunction("GoToShop");
        }

        void OnDialog(NPC npc)
        {
            this.npc = npc as NPCCustomer;
        }

        string DealResult()
        {
            // With no customer the Lua side gets the text "None"; otherwise it gets the ToString
            // text of dealResult.
            if (npc == null) return "None";
            return npc.dealResult.ToString();
                
        }

        bool IsGoingToShop()
        {
            if (npc == null) return false;
            // True only while the customer's state is exactly GoingToStore, not in any later
            // state.
            return npc.state == NPCCustomer.State.GoingToStore;
        }

        bool IsInShop()
        {
            if (npc == null) return false;
            return npc.InShop;
        }

        bool IsLikedSample()
        {
            if (npc == null) return false;
            return npc.LikedSample;
        }

        bool WantsToBuy()
        {
            if (npc == null) return false;
            return npc.WantsToBuy;
        }

        bool IsGoToShop()
        {
            if (npc == null) return false;
            return npc.IsGoToShop;
        }

        bool IsGotProduct()
        {
            if (npc == null) return false;
            return npc.IsGotProduct();
        }

        void TrySell()
        {
            if (npc == null)
                return;
            npc.TrySell();

        }

        void OnBuy()
        {
            if (npc == null)
                return;

        }
        void OnReject()
        {
            if (npc == null)
                return;
            npc.OnReject();

        }

        void OnSteal()
        {
            if (npc == null)
                return;

        }


        string GetWantedQuantity()
        {
            if (npc == null)
                return "some";
            // Quantity is given a "g" suffix, so a quantity of 5 reads "5g"; with no customer the
            // word "some" is returned instead.
            return npc.deal.item.Quantity.ToString() + "g";

        }

        string GetPrice()
        {
            if (npc == null)
                return "something";
            // Reports deal.optimalPrice, not the deal.price that DealUI's slider writes; for
            // example, an optimalPrice of 12 gives "$12".
            return "$"+npc.deal.optimalPrice.ToString();

        }

        void GoToShop()
        {
            if (npc == null)
                return;
            npc.GoToShop();

        }
    }

}
