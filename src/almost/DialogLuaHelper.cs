/*
 * Lets Dialogue System conversations ask for randomized NPC lines through three Lua functions,
 * StreetDialog, ShopDialog and StaffDialog, which are registered only while this component is
 * enabled. An "OnDialog" event stores the NPC being talked to, and each later Lua call uses that
 * stored NPC. The type string picks one of the inspector-filled Dialog lists, and ParseDialog or
 * ParseStaffDialog filters that list by gender and group, picks one text at random and fills its
 * placeholders. The NPC therefore has to be announced before the conversation calls the functions,
 * and it stays set until the next event. Customers and staff are kept in separate fields, so a
 * call for the wrong kind of NPC returns a fixed fallback line.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using Opsive.Shared.Events;
using PixelCrushers.DialogueSystem;
using Opsive.UltimateCharacterController.Inventory;
using Action = System.Action;

namespace almost
{
    public class DialogLuaHelper : MonoBehaviour
    {
        /// <summary>
        /// Each list below holds the candidate lines for one situation. The Get*Dialog switches map
        /// a Lua type string to one of these lists, and the parser merges the text of every
        /// matching entry before it chooses.
        /// </summary>
        public List<Dialog> streetAskForMore;
        public List<Dialog> streetAskForDeal;
        public List<Dialog> streetDeal;
        public List<Dialog> streetDealFail;
        public List<Dialog> streetDealSuccess;
        public List<Dialog> streetGooBye;
        public List<Dialog> streetHateSample;
        public List<Dialog> streetLikeSample;
        public List<Dialog> streetHello;
        public List<Dialog> streetNotEnough;
        public List<Dialog> streetRejected;
        public List<Dialog> streetVisitShop;
        public List<Dialog> streetHateShop;
        public List<Dialog> shopDeal;
        public List<Dialog> shopDealNew;
        public List<Dialog> shopDealMerch;
        public List<Dialog> shopDealFail;
        public List<Dialog> shopDealSuccess;
        public List<Dialog> shopRejected;
        public List<Dialog> shopTimeout;
        public List<Dialog> shopEmpty;
        public List<Dialog> shopHateSample;
        public List<Dialog> shopLikeSample;
        public List<Dialog> staffHello;
        public List<Dialog> staffBackToWork;
        public List<Dialog> staffWannaSmoke;
        public List<Dialog> staffAllOut;
        /// <summary>
        /// These are word pools whose text lists are sampled for placeholders: endearingNames fills
        /// #E#, and weedNames fills #WEED# and the #W# fallback.
        /// </summary>
        public Dialog endearingNames;
        public Dialog insultingNames;
        public Dialog weedNames;

        /// <summary>
        /// Both fields are overwritten on every "OnDialog" event. A cast that fails leaves its
        /// field null, and the Lua functions treat that as no NPC of that kind.
        /// </summary>
        private NPCCustomer npcCustomer;
        private NPCStaff npcStaff;

        /// <summary>
        /// Registers the event listener and the Lua functions on each enable. OnDisable removes the
        /// same names, so the functions can only be called while this component is enabled.
        /// </summary>
        private void OnEnable()
        {
            EventHandler.RegisterEvent<NPC>("OnDialog", OnDialog);
            // GetMethodInfo only reads which method the expression tree refers to. The
            // string.Empty argument is never evaluated or passed; the Lua caller supplies the real
            // type string.
            Lua.RegisterFunction("StreetDialog", this, SymbolExtensions.GetMethodInfo((Expression<Action>)(() => StreetDialog(string.Empty))));
            Lua.RegisterFunction("ShopDialog", this, SymbolExtensions.GetMethodInfo((Expression<Action>)(() => ShopDialog(string.Empty))));Lua.RegisterFunction("StaffDialog", this, SymbolExtensions.GetMethodInfo((Expression<Action>)(() => StaffDialog(string.Empty))));
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<NPC>("OnDialog", OnDialog);
            Lua.UnregisterFunction("StreetDialog");
            Lua.UnregisterFunction("ShopDialog");
            Lua.UnregisterFunction("StaffDialog");

        }

        /// <summary>
        /// Stores the NPC for later Lua calls. The `as` casts sort it into the customer or staff
        /// slot, and a null or different NPC type clears both slots.
        /// </summary>
        private void OnDialog(NPC npc)
        {
            npcCustomer = npc as NPCCustomer;
            npcStaff = npc as NPCStaff;
        }

        /// <summary>
        /// Used by shop conversations. It reads the same customer slot as StreetDialog and differs
        /// only in its type-to-list table; with no customer stored it returns a fixed line instead
        /// of parsing.
        /// </summary>
        private string ShopDialog(string dialogType)
        {
            if (npcCustomer != null)
            {
                return ParseDialog(GetShopDialog(dialogType), npcCustomer);
            }
            else
            {
                return "Crazy... I do not exist!";
            }
        }

        /// <summary>
        /// Keys are matched exactly and case-sensitively. An unrecognised key logs an error and
        /// returns null rather than an empty list.
        /// </summary>
        List<Dialog> GetShopDialog(string dialogType)
        {
            switch (dialogType)
            {
                case "buy":
                    return shopDeal;
                case "newOffer":
                    return shopDealNew;
                case "dealFail":
                    return shopDealFail;
                case "dealSuccess":
                    return shopDealSuccess;
                case "hateSample":
                    return shopHateSample;
                case "likeSample":
                    return shopLikeSample;
                case "empty":
                    return shopEmpty;
                case "rejected":
                    return streetRejected;
                case "timeout":
                    return shopTimeout;
            }
            Debug.LogError("Dialog type: " + dialogType + " does not exist in Dialog Helper");
            return null;
        }


        private string StreetDialog(string dialogType)
        {
            if (npcCustomer != null)
            {
                return ParseDialog(GetStreetDialog(dialogType), npcCustomer);
            }
            else
            {
                return "Crazy... I do not exist!";
            }
        }

        /// <summary>
        /// Street counterpart of GetShopDialog. Keys such as "hello" and "goodbye" must match
        /// exactly, and unknown keys log the same error and return null.
        /// </summary>
        List<Dialog> GetStreetDialog(string dialogType)
        {
            switch (dialogType)
            {
                case "askForMore":
                    return streetAskForMore;
                case "askForDeal":
                    return streetAskForDeal;
                case "deal":
                    return streetDeal;
                case "dealFail":
                    return streetDealFail;
                case "dealSuccess":
                    return streetDealSuccess;
                case "goodbye":
                    return streetGooBye;
                case "hateSample":
                    return streetHateSample;
                case "likeSample":
                    return streetLikeSample;
                case "hello":
                    return streetHello;
                case "notEnough":
                    return streetNotEnough;
                case "rejected":
                    return streetRejected;
                case "visitShop":
                    return streetVisitShop;
                case "hateShop":
                    return streetHateShop;
            }
            Debug.LogError("Dialog type: " + dialogType + " does not exist in Dialog Helper");
            return null;
        }


        /// <summary>
        /// Needs a staff NPC from the last "OnDialog" event. A customer gets the fallback line
        /// here, just as a staff NPC does from the other two functions.
        /// </summary>
        private string StaffDialog(string dialogType)
        {
            if (npcStaff != null)
            {
                return ParseStaffDialog(GetStaffDialog(dialogType), npcStaff);
            }
            else
            {
                return "Crazy... I do not exist!";
            }
        }

        /// <summary>
        /// Keys must match exactly, including the lowercase 't' in "backtoWork". Unlike the other
        /// two tables, an unknown key returns null without logging anything.
        /// </summary>
        List<Dialog> GetStaffDialog(string dialogType)
        {
            switch (dialogType)
            {
                case "hello":
                    return staffHello;
                case "backtoWork":
                    return staffBackToWork;
                case "wannaSmoke":
                    return staffWannaSmoke;
                case "allOut":
                    return staffAllOut;
            }
            return null;
        }









        /// <summary>
        /// Builds one line in four steps: filter the list to entries for this NPC, pool the text of
        /// every survivor, pick one text uniformly, then substitute placeholders and upper-case the
        /// first character. Because the texts of all survivors are merged, a Dialog with many texts
        /// is more likely to supply the line than one with few.
        /// </summary>
        public string ParseDialog(List<Dialog> fromList, NPCCustomer npc)
        {
            // An entry survives when its targetGender equals the NPC's or is Bi, and its groupType
            // equals the NPC's group type or is Universal. An NPC whose own gender is Bi fails the
            // first test, matches nothing and gets the fallback text. For example, a Male NPC in
            // group A keeps (Male, A), (Bi, A), (Male, Universal) and (Bi, Universal), but not
            // (Female, Universal).
            var filteredDialogs = fromList.FindAll((Dialog d) => npc.gender != NPC.Gender.Bi && ((npc.gender == d.targetGender || d.targetGender == NPC.Gender.Bi) && (npc.npcData.group.groupType == d.groupType || d.groupType == NPCGroup.GroupType.Universal))).ToList();

            List<string> textOptions = new List<string>();
            for (int i = 0; i < filteredDialogs.Count; i++)
            {
                textOptions = textOptions.Concat(filteredDialogs[i].text).ToList();
            }
            // Reached when the list is empty, when no entry survives the filter, or when the
            // surviving entries have no text.
            if (textOptions.Count < 1)
            {
                return "I don't know what to say. The stupidass devs forgot to write my dialog!";
            }
            // In this parser #E# names always come from the endearing pool; respect only decides
            // whether the player's name may be used instead.
            var names = endearingNames;

            // The integer overload of Random.Range excludes its upper bound, so every index drawn
            // here and below stays inside its list.
            var textOption = textOptions[Random.Range(0, textOptions.Count)];
            // The saved player name replaces #E# only when it is non-empty, a uniform roll exceeds
            // 0.3 (about a 70% chance) and Respect is above zero; otherwise a random endearing
            // name is used. For example, with a saved name and Respect 0, the name is never used.
            if (!string.IsNullOrEmpty(ASS.Load("", "playerName", "")) && Random.Range(0f, 1f) > 0.3f && npc.Data.GetStat(Stat.Type.Respect).value > 0)
            {
                textOption = textOption.Replace("#E#", ASS.Load("", "playerName", ""));
            }
            else
            {
                textOption = textOption.Replace("#E#", names.text[Random.Range(0, names.text.Count)]);
            }
            // #WEED# always gets a random name from weedNames, whether or not a deal exists.
            if (textOption.Contains("#WEED#"))
            {
                textOption = textOption.Replace("#WEED#", weedNames.text[Random.Range(0, weedNames.text.Count)]);
            }
            if (textOption.Contains("#SAMPLE#"))
            {
                // #SAMPLE# becomes the item name of the NPC's last sample, or the word "sample"
                // when no sample is recorded.
                textOption = textOption.Replace("#SAMPLE#", (npc.LastSample != null ? npc.LastSample.Item.ItemName : "sample"));
            }
            // This block runs only when the deal, its item and that item's Item are all present.
            // #ITEMS# makes a plural by adding "s" inside the color tag, and GetQuantityString
            // turns #Q# into words.
            if (npc.deal != null && npc.deal.item != null && npc.deal.item.Item != null)
            {
                if (textOption.Contains("#W#"))
                {
                    textOption = textOption.Replace("#W#", (npc.deal.item.Item != null ? npc.deal.item.Item.ItemName : weedNames.text[Random.Range(0, weedNames.text.Count)]));
                }
                if (textOption.Contains("#ITEM#"))
                {
                    textOption = textOption.Replace("#ITEM#", "<color=#70FF8EFF>" + npc.deal.item.Item.ItemName + "</color>");
                }
                if (textOption.Contains("#ITEMS#"))
                {
                    textOption = textOption.Replace("#ITEMS#", "<color=#70FF8EFF>" + npc.deal.item.Item.ItemName + "s</color>");
                }
                if (textOption.Contains("#Q#"))
                {
                    textOption = textOption.Replace("#Q#", GetQuantityString(npc.deal.item.Quantity));
                }
            }
            //Do not replace quantity with no deal
            if (textOption.Contains("#Q#") && npc.deal != null && npc.deal.item != null)
            {
                // This runs after the block above, so it only finds #Q# when the deal item exists
                // but its Item reference is null; the quantity is still available in that case.
                textOption = textOption.Replace("#Q#", GetQuantityString(npc.deal.item.Quantity));
            }
            //capitalize first character
            textOption = char.ToUpper(textOption[0]) + textOption.Substring(1);
            return textOption;
        }

        /// <summary>
        /// Staff version of ParseDialog. It uses the same filter, pooling, random choice, #E#
        /// handling and capitalisation, but replaces no item, sample or quantity placeholders.
        /// </summary>
        public string ParseStaffDialog(List<Dialog> fromList, NPCStaff npc)
        {
            var filteredDialogs = fromList.FindAll((Dialog d) => npc.gender != NPC.Gender.Bi && ((npc.gender == d.targetGender || d.targetGender == NPC.Gender.Bi) && (npc.npcData.group.groupType == d.groupType || d.groupType == NPCGroup.GroupType.Universal))).ToList();

            List<string> textOptions = new List<string>();
            for (int i = 0; i < filteredDialogs.Count; i++)
            {
                textOptions = textOptions.Concat(filteredDialogs[i].text).ToList();
            }
            if (textOptions.Count < 1)
            {
                return "I don't know what to say. The stupidass devs forgot to write my dialog!";
            }
            var names = endearingNames;

            var textOption = textOptions[Random.Range(0, textOptions.Count)];
            if (!string.IsNullOrEmpty(ASS.Load("", "playerName", "")) && Random.Range(0f, 1f) > 0.3f && npc.Data.GetStat(Stat.Type.Respect).value > 0)
            {
                textOption = textOption.Replace("#E#", ASS.Load("", "playerName", ""));
            }
            else
            {
                textOption = textOption.Replace("#E#", names.text[Random.Range(0, names.text.Count)]);
            }
            textOption = char.ToUpper(textOption[0]) + textOption.Substring(1);
            return textOption;
        }









        /// <summary>
        /// Exactly 4, 7, 14 and 28 map to fixed phrases. Any other quantity, including 0 or a
        /// negative value, is printed with a "g" suffix; for example, 10 gives "10g".
        /// </summary>
        private string GetQuantityString(int quantity)
        {
            if (quantity == 4)
                return "an eigth";
            if (quantity == 7)
                return "a quarter";
            if (quantity == 14)
                return "a half-ounce";
            if (quantity == 28)
                return "a zip";
            return quantity.ToString() + "g";
        }
    }
}
