/*
 * Serializable pairing of an action asset with an enabled flag and an index that starts at -1.
 */
using UnityEngine;

namespace almost
{
    [System.Serializable]
    public class ActionData
    {
        public ActionBase action;
        public bool IsEnabled { get; set; }

        public int index = -1;
    }
}
