/*
 * Base tutorial step with a stepNo and no-op Begin and Reset.
 */
using UnityEngine;

namespace almost.WF
{
    public class TutorialStep : MonoBehaviour
    {
        public int stepNo;
        public virtual void Begin() { }
        public virtual void Reset() {}
    }
}
