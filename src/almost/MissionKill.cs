/*
 * Counts kills toward a goal: while the mission is active, each OnKilled event is checked against
 * the requirements, and a match increments one persisted kill counter and asks the base mission to
 * re-check. The counter lives in KillMissionData, which is read from the payload in PostLoad,
 * written in PreSave and replaced in Reset. RequirementsMet then derives every requirement's
 * progress from that single counter.
 */
using Opsive.Shared.Events;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "Missions/KillMission")]
    public class MissionKill : Mission
    {
        [System.Serializable]
        public class KillMissionData
        {
            public int kills;
        }

        public enum Type { Shoplifter, Degenerate, Monster} //just for UI

        public Type type;

        protected KillMissionData killData;

        /// <summary>
        /// When empty, any kill id counts; otherwise the event id must equal it exactly.
        /// </summary>
        public string actionID;

        /// <summary>
        /// When set, the NPC group filter on requirements is skipped.
        /// </summary>
        public bool ignoreGroup;

        public override void PostLoad()
        {
            var data = this.data.GetPayload<KillMissionData>();

            if (data == null)
            {
                killData = new KillMissionData();
            }
            else
            {
                killData = data;
            }
        }

        public override void PreSave()
        {
            data.SetPayload<KillMissionData>(killData);
        }

        public override void Reset()
        {
            killData = new KillMissionData();
            base.Reset();
        }

        public override void ActivateMission()
        {
            base.ActivateMission();

            EventHandler.RegisterEvent<GameObject, string>("OnKilled", OnKilled);
        }

        public override void OnMissionComplete()
        {
            base.OnMissionComplete();

            EventHandler.UnregisterEvent<GameObject, string>("OnKilled", OnKilled);
        }

        void OnKilled(GameObject victim, string id)
        {
            if (MeetsCondition(victim, id))
            {
                DoRequirementsCheck();
            }
        }

        public virtual bool MeetsCondition(GameObject victim, string id)
        {
            NPCGroup group = null;
            // A victim with no NPC component has no group, so it only matches requirements without
            // a group, or any requirement when ignoreGroup is set.
            NPC npc = victim.GetComponent<NPC>();
            if (npc != null) { group = npc.npcData.group; }

            for (int i = 0; i < requirements.Count; i++)
            {
                req = requirements[i];

                if (req.npcGroup == null || group == req.npcGroup || ignoreGroup)
                {
                    if (string.IsNullOrEmpty(actionID) || id == actionID)
                    {
                        // A kill is counted once even if several requirements match, because the
                        // loop stops at the first match.
                        killData.kills++;
                        return true;
                    }
                }
            }
            return false;
        }

        public override bool RequirementsMet()
        {
            bool complete = true;

            for (int i = 0; i < requirements.Count; i++)
            {
                req = requirements[i];
                // All requirements share the same counter, e.g. 3 kills against targets of 5 and 2
                // give 0.6 and 1.5, so the mission is not yet complete.
                req.progress = (float)killData.kills / (float)req.inventoryItem.Quantity;
                if (req.progress < 1) { complete = false; }
            }
            return complete;
        }

        public override string FormatDescription(MissionRequirement req)
        {
            switch (type)
            {
                case Type.Shoplifter:
                    // The group type is inserted only when a group is set; the Monster case shows
                    // the requirement's id unchanged.
                    return "Stop " + req.inventoryItem.quantity.ToString() + " " + (req.npcGroup ? req.npcGroup.groupType.ToString() : "")+ " shoplifters";
                case Type.Degenerate:
                    return "F**K " + req.inventoryItem.quantity.ToString() + " " + (req.npcGroup ? req.npcGroup.groupType.ToString()+"s" : req.inventoryItem.id) + " UP!";
                case Type.Monster:
                    return req.inventoryItem.id;
                default:
                    return "bREAK something";
            }
        }
    }
}
