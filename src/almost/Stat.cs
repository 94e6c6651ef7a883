/*
 * Asset describing one kind of stat: its Type key, a display name and a value range. StatName
 * falls back to the asset's own name when statName is null or empty. StatValue uses range.y as the
 * default maximum.
 */
using System;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "GameValue/StatType")]
    public class Stat : ValueBase {
        public enum Type
        {
            Loyalty,
            Respect,
            Stoned,
            Promo,
            Cash,
            XP,
            Levels,
            Theft,
            Points,
            SkillGrow,
            SkillSell,
            SkillPromote,
            SkillProduce,
            SkillStock,
            SkillSecure,
            SkillRoll,
            Time
        }

        /// <summary>
        /// The key that StatManager.GetStat matches on; StatValue's setter copies it.
        /// </summary>
        public Type type;

        public string statName;
        public string StatName {
            get {
                if (!string.IsNullOrEmpty(statName)) {
                    return statName;
                }
                else {
                    return name;
                }
            }
        }

        public Vector2 range = new Vector2(0, 100);
    }
}
