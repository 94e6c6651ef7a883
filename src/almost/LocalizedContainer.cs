/*
 * Asset that returns the translation of a term picked at random from its list.
 */
using I2.Loc;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu]
    public class LocalizedContainer : ScriptableObject
    {
        public List<string> _Terms = new List<string>();

        public string Translation() =>
            LocalizationManager.GetTranslation( GetTerm() );

        /// <summary>
        /// The integer Random.Range excludes its upper bound, so every index is valid; an empty
        /// list throws.
        /// </summary>
        public string GetTerm() =>
            _Terms[ Random.Range( 0, _Terms.Count ) ];
    }
}
