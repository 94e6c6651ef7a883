/*
 * Serializable record of one staff member's skills, stats, job and hiring state. GetStat and
 * GetSkill look a type up in a cache dictionary, fall back to the serialized list, and create and
 * append a zero entry when none exists. This means callers get a writable entry and the same entry
 * on later calls. The caches can be null, as both getters check, and are refilled on demand from
 * the lists.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

namespace almost
{
    [System.Serializable]
    public class StaffStats
    {
        public List<StatValue> skillz = new List<StatValue>();
        public List<StatValue> stats = new List<StatValue>();
        public StatValue job;        
        public Vector3 lastPosition;
        public int points;
        public bool isHired;
        public float startedWorkAt;
        
        
        public StatValue GetStat(Stat.Type type)
        {
            _stat = null;
            
            if (statDic == null) statDic = new Dictionary<Stat.Type, StatValue>();
            
            if (!statDic.TryGetValue(type, out _stat))
            {
                _stat = stats.FirstOrDefault(s => s.type == type);
                if (_stat == null)
                {
                    // A missing entry is created and added to the list, so even a plain read can
                    // add to the saved stats.
                    _stat = new StatValue() { type = type };
                    stats.Add(_stat);
                }    
                
                statDic.Add(type, _stat);
            }
            
            return _stat;
        }
        
        public StatValue GetSkill(Stat.Type type)
        {
            _skill = null;
            
            if (skillDic == null) skillDic = new Dictionary<Stat.Type, StatValue>();
            
            if (!skillDic.TryGetValue(type, out _skill))
            {
                _skill = skillz.FirstOrDefault(s => s.type == type);
                if (_skill == null)
                {
                    _skill = new StatValue() { type = type };
                    skillz.Add(_skill);
                }    
                
                skillDic.Add(type, _skill);
            }
            return _skill;
        }

        Dictionary<Stat.Type, StatValue> skillDic = new Dictionary<Stat.Type, StatValue>();
        Dictionary<Stat.Type, StatValue> statDic = new Dictionary<Stat.Type, StatValue>();
        /// <summary>
        /// Scratch fields used as the TryGetValue out targets; they keep the last result.
        /// </summary>
        private StatValue _stat;
        private StatValue _skill;

        /// <summary>
        /// Resets to a fresh starting record: Levels 1, XP 0 and Stoned 0, with all other stats and
        /// skills removed. The caches are cleared as well so they cannot keep pointing at removed
        /// entries.
        /// </summary>
        public void ClearStats()
        {
            skillz.Clear();
            stats.Clear();
            skillDic.Clear();
            statDic.Clear();
            points = 0;
            stats.Add(new StatValue() { type = Stat.Type.Levels, value = 1 });
            stats.Add(new StatValue() { type = Stat.Type.XP, value = 0 });
            stats.Add(new StatValue() { type = Stat.Type.Stoned, value = 0 });
        }
    }
}
