/*
 * ScriptableObject asset for one NPC category, holding its type, display name, icon, color and
 * spawn weight.
 */
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "WeedShop3/NPCGroup")]
    public class NPCGroup : ScriptableObject
    {
        public enum GroupType
        {
            Burnout,
            Tourist,
            Local,
            Influencer,
            Dealer,
            Gangster,
            Thief,
            Staff,
            Crackhead,
            Monster,
            Universal
        }

        public GroupType groupType;
        public string groupName;

        public string GroupName
        {
            get
            {
                // Falls back to the enum name, such as "Crackhead", when groupName is null or
                // empty.
                if (string.IsNullOrEmpty(groupName))
                {
                    return groupType.ToString();
                }
                else
                {
                    return groupName;
                }
            }
        }

        public Sprite icon;
        public Color color;
        public int spawnProbability;
    }
}
