/*
 * Fills an info panel for a selected NPC: name, occupation, group icon and colour, then three stat
 * bars. Customers get a one-time snapshot of Loyalty, Respect and Stoned, each on a 0–100 scale.
 * Staff get Time, XP and Stoned, refreshed every second by a coroutine that reads the stored npc
 * field. Passing null hides only the stats area and leaves the earlier text in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class NPCStatsUI : MonoBehaviour
    {
        public Text npcName;
        public Text occupation;
        public Image customerTypeIcon;
        public GameObject stats;

        /// <summary>
        /// SetStatValues indexes entries 0 to 2, so this list needs at least three bars.
        /// </summary>
        public List<CustomerValueBar> statValues;

        NPC npc;

        public void Show(NPC npc)
        {
            if (npc != null)
            {
                this.npc = npc;
                UpdateNPCData(npc);
            }
            else
            {
                stats.SetActive(false);
            }
        }

        private void UpdateNPCData(NPC npc)
        {
            // When twitchID is anything but -1 the stored name is shown; otherwise the name is
            // looked up in NPCDB by the GameObject's name, falling back to npcData.Name when the
            // lookup returns null or empty.
            if (npc.npcData.twitchID != -1)
            {
                this.npcName.text = npc.npcData.Name;
            }else
            {
                var name = NPCDB.Instance.GetName(npc.name);
                npcName.text = string.IsNullOrEmpty(name) ? npc.npcData.Name : name;
            }
            
            occupation.text = npc.npcData.Occupation;
            occupation.color = npc.Group.color;
            customerTypeIcon.sprite = npc.Group.icon;
            customerTypeIcon.color = npc.Group.color;

            if (npc is NPCCustomer)
            {
                stats.SetActive(true);
                SetStatValues(npc as NPCCustomer);
                
                
            }else if (npc is NPCStaff)
            {
                stats.SetActive(true);
                // The coroutine is started by name and reads the npc field on each pass, so a
                // later Show call changes which staff member it reports.
                StartCoroutine("UpdateStaffStats");
               
                
            }else
            {
                stats.SetActive(false);

            }
        }

        //Customer
        void SetStatValuesOld(NPCCustomer npc)
        {
            foreach (var stat in statValues)
            {
                
                stat.UpdateValue(stat.stat.type, npc.Data.GetStat(stat.stat.type).value,100);
            }
        }

        //Customer
        void SetStatValues(NPCCustomer npc)
        {
            var val = npc.Data.GetStat(Stat.Type.Loyalty);
            statValues[0].Setup(val.Stat);
            statValues[0].UpdateValue(val.stat.type, npc.Data.GetStat(val.stat.type).value, 100);

            val = npc.Data.GetStat(Stat.Type.Respect);
            statValues[1].Setup(val.Stat);
            statValues[1].UpdateValue(val.stat.type, npc.Data.GetStat(val.stat.type).value, 100);

            val = npc.Data.GetStat(Stat.Type.Stoned);
            statValues[2].Setup(val.Stat);
            statValues[2].UpdateValue(val.stat.type, npc.Data.GetStat(val.stat.type).value, 100);
        }

        //Staff
        void SetStatValues(NPCStaff npc, float time)
        {
            var val = npc.Data.GetStat(Stat.Type.Time);
            statValues[0].Setup(val.Stat);
            // The Time bar uses TimeWorked truncated to whole seconds, measured against a maximum
            // of 3600.
            statValues[0].UpdateValue(val.Stat.type, (int)(npc.TimeWorked), 3600,time);

            val = npc.Data.GetStat(Stat.Type.XP);
            statValues[1].Setup(val.Stat);
            // XP and Stoned use the upper end of the stat's own range as their maximum.
            statValues[1].UpdateValue(val.Stat.type, val.value, (int)val.Stat.range.y,time);

            val = npc.Data.GetStat(Stat.Type.Stoned);
            statValues[2].Setup(val.Stat);
            statValues[2].UpdateValue(val.Stat.type, val.value, (int)val.Stat.range.y,time);
        }

        IEnumerator UpdateStaffStats()
        {
            // The first update passes 0 as the final argument, and each one-second refresh after
            // it passes 1.
            SetStatValues(npc as NPCStaff, 0);
            // Nothing breaks out of this loop; it runs until the coroutine is stopped or the
            // component is disabled or destroyed.
            while (true)
            {
                yield return new WaitForSeconds(1);
                SetStatValues(npc as NPCStaff,1);
            }
        }

        public void OnOpen(bool isopen)
        {

        }
    }

}
