using UnityEngine;

namespace almost
{
    /// <summary>
    /// Record of one staff member. The StaffStats are kept in the payload and cached in Data.
    /// </summary>
    [System.Serializable]
    public class StaffData : NPCData
    {
        public Vector3 position;
        public bool useShopInv;

        [System.NonSerialized] StaffStats data;

        /// <summary>
        /// Read from the payload on first use; setting it also stores it in the payload.
        /// </summary>
        public StaffStats Data
        {
            get
            {
                if (data == null && payload != null && payload.Length > 0)
                    data = GetPayload<StaffStats>();
                return data;
            }
            set
            {
                data = value;
                SetPayload(value);
            }
        }

        /// <summary>
        /// Staff records are made from their item only, so the item's name stands in for a
        /// missing npcName.
        /// </summary>
        public override string Name
        {
            get { return string.IsNullOrEmpty(npcName) && Item != null ? Item.ItemName : base.Name; }
        }

        /// <summary>
        /// Pay per day: the staff item's price.
        /// </summary>
        public int Salary
        {
            get { return Item != null ? Item.Price : 0; }
        }

        /// <summary>
        /// The skill points bought for this type; with includeBase, plus the skill the staff item
        /// starts with.
        /// </summary>
        public int GetSkillValue(Stat.Type type, bool includeBase = false)
        {
            int value = Data != null ? Data.GetSkill(type).value : 0;
            if (includeBase && Item is StaffItem staffItem)
                value += staffItem.GetSkillValue(type);
            return value;
        }
    }
}
