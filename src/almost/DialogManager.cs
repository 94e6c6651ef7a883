/*
 * Chooses and formats spoken lines for customer NPCs without going through Lua. Each A...Dialog
 * method picks one inspector-filled list from the situation it is given or reads from the NPC,
 * passes that list to ParseDialog, stores the text in npc.Dialog and returns it. ParseDialog
 * filters entries by gender and group, chooses insulting or endearing names by respect, and draws
 * item names and quantities from purchaseData, wantedDeal and deal. The class is reached through
 * its Singleton base.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace almost
{
    public class DialogManager : Singleton<DialogManager>
    {
        public List<Dialog> buyDialogs;
        public List<Dialog> successDialogs;
        public List<Dialog> failureDialogs;
        public List<Dialog> stealDialogs;
        public List<Dialog> sadDialogs;
        public List<Dialog> pissedDialogs;
        public List<Dialog> doneDialogs;
        public List<Dialog> noproductDialog;
        public List<Dialog> helloDialogs;
        public List<Dialog> likedSampleDialogs;
        public List<Dialog> hatedSampleDialogs;
        public List<Dialog> buyItemDialogs;

        public Dialog endearingNames;
        public Dialog insultingNames;

        public Dialog weedNames;

        

        



        /// <summary>
        /// Outside a shop the SimpleBrain checks run in order, so an NPC that both wants to buy and
        /// has finished shopping gets buy lines. Inside a shop only the AtRegister and InLine
        /// states get buy lines; every other state gets the done lines.
        /// </summary>
        public string AInteractDialog(NPCCustomer npc)
        {
            if (!npc.shop)
            {
                if (Singleton<SimpleBrain>.Instance.IsWantToBuy(npc))
                {
                    npc.Dialog = ParseDialog(buyDialogs, npc);
                }
                else if (Singleton<SimpleBrain>.Instance.IsFinishedShopping(npc))
                {
                    npc.Dialog = ParseDialog(doneDialogs, npc);
                }
                else
                {
                    npc.Dialog = ParseDialog(helloDialogs, npc);
                }
            }
            else
            {
                if (npc.state == NPCCustomer.State.AtRegister || npc.state == NPCCustomer.State.InLine)
                {
                    npc.Dialog = ParseDialog(buyDialogs, npc);
                }
                else
                {
                    npc.Dialog = ParseDialog(doneDialogs, npc);
                }
            }
            return npc.Dialog;
        }

        public string AGotSampleDialog(NPCCustomer npc, bool isLiked)
        {
            if (isLiked)
            {
                npc.Dialog = ParseDialog(likedSampleDialogs, npc);
            }
            else
            {
                npc.Dialog = ParseDialog(hatedSampleDialogs, npc);
            }
            return npc.Dialog;
        }

        public string AWantToDealDialog(NPCCustomer npc)
        {
            npc.Dialog = ParseDialog(buyItemDialogs, npc);
            return npc.Dialog;
        }

        /// <summary>
        /// Returns null and leaves npc.Dialog as it was, unlike the other A methods.
        /// </summary>
        public string ABoughtProductDialog(NPC npc)
        {
            return null;
        }

        public string ARejectDialog(NPCCustomer npc)
        {
            npc.Dialog = ParseDialog(pissedDialogs, npc);
            return npc.Dialog;
        }

        public string ADealOutcomeDialog(NPCCustomer npc, bool isSuccess)
        {
            if (isSuccess)
            {
                npc.Dialog = ParseDialog(successDialogs, npc);
            }
            else
            {
                npc.Dialog = ParseDialog(failureDialogs, npc);
            }
            return npc.Dialog;
        }

        public string AStealDialog(NPCCustomer npc)
        {
            npc.Dialog = ParseDialog(stealDialogs, npc);
            return npc.Dialog;
        }

        /// <summary>
        /// Timeouts draw from the sad list. This method and ANoProductDialog are internal, so only
        /// code in the same assembly can call them.
        /// </summary>
        internal string ATimeoutDialog(NPCCustomer npc)
        {
            npc.Dialog = ParseDialog(sadDialogs, npc);
            return npc.Dialog;
        }

        internal string ANoProductDialog(NPCCustomer npc)
        {
            npc.Dialog = ParseDialog(noproductDialog, npc);
            return npc.Dialog;
        }





        /// <summary>
        /// Uses the same gender-and-group filter, text pooling and uniform pick as the Lua helper's
        /// parser. The chosen text is returned without capitalising its first letter.
        /// </summary>
        public string ParseDialog(List<Dialog> fromList, NPCCustomer npc)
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
            // Respect below 15 switches #E# to insulting names. For example, Respect 10 uses
            // insults, and because 10 is above 0 the player name can still appear about 70% of the
            // time; Respect 20 uses endearing names.
            if (npc.Data.GetStat(Stat.Type.Respect).value < 15)
            {
                names = insultingNames;
            }

            var textOption = textOptions[Random.Range(0, textOptions.Count)];
            if(!string.IsNullOrEmpty(ASS.Load("", "playerName", "")) && Random.Range(0f,1f) > 0.3f && npc.Data.GetStat(Stat.Type.Respect).value > 0)
            {
                textOption = textOption.Replace("#E#", ASS.Load("", "playerName", ""));
            }
            else
            {
                textOption = textOption.Replace("#E#", names.text[Random.Range(0, names.text.Count)]);
            }
            // #W# gets a random weed name when purchaseData, its Product or that Product's item
            // field is missing. It also does so on a roll below 0.5 when the product's Item has
            // the exact runtime type StrainItem; a subclass of StrainItem does not count.
            // Otherwise #W#, #ITEM# and #ITEMS# all get the colored item name.
            if (npc.purchaseData == null || npc.purchaseData.Product == null || npc.purchaseData.Product.item == null || (Random.Range(0f, 1f) < 0.5f && npc.purchaseData.Product.Item.GetType() == typeof(StrainItem)) )
            {
                textOption = textOption.Replace("#W#", weedNames.text[Random.Range(0, weedNames.text.Count)]);
            }
            else
            {
                textOption = textOption.Replace("#W#", "<color=#70FF8EFF>" + npc.purchaseData.Product.Item.ItemName + "</color>");
                textOption = textOption.Replace("#ITEM#", "<color=#70FF8EFF>" + npc.purchaseData.Product.Item.ItemName + "</color>");
                textOption = textOption.Replace("#ITEMS#", "<color=#70FF8EFF>" + npc.purchaseData.Product.Item.ItemName + "s</color>");
            }
            // wantedDeal is applied first, and Replace removes every #Q#, so deal only fills the
            // quantity when no wantedDeal item exists. For example, wantedDeal 7 and deal 14 gives
            // "a quarter".
            if (npc.wantedDeal != null && npc.wantedDeal.item != null)
            {
                textOption = textOption.Replace("#Q#", GetQuantityString(npc.wantedDeal.item.Quantity));
            }
            if (npc.deal != null && npc.deal.item != null)
            {
                textOption = textOption.Replace("#Q#", GetQuantityString(npc.deal.item.Quantity));
            }

            return textOption;
        }

        /// <summary>
        /// Uses the same mapping as the Lua helper: 4, 7, 14 and 28 become phrases, and any other
        /// value gets a "g" suffix.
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
