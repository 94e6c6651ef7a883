/*
 * Asks for this object's background track on enable and for the default track, with a 0.05 s
 * delay, on disable.
 */
using com.ootii.Messages;
using UnityEngine;

namespace almost.WF
{
    public class SwitchBGROnEnable : MonoBehaviour
    {
        public string bgrMusic;

        protected void OnEnable()
        {
            MessageDispatcher.SendMessage(this, "playBGR", bgrMusic, 0);
        }

        protected void OnDisable()
        {
            MessageDispatcher.SendMessage("playDefault", 0.05f);

        }
    }
}
