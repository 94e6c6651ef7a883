/*
 * Staff shop item holding skill values; GetSkillValue returns the first entry matching the type,
 * or 0 when none does.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Game;

namespace almost
{
    [CreateAssetMenu(menuName = "Items/StaffItem")]
    public class StaffItem : ShopItem
    {
        public List<StatValue> skillz = new List<StatValue>();
        
        public int GetSkillValue(Stat.Type type)
        {
            for (int i = 0; i < skillz.Count; i++)
            {
                if (skillz[i].type.Equals(type))
                    return skillz[i].value;
            }
            return 0;
        }
    }
}
