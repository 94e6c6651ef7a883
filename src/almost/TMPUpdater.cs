/*
 * Sets a TextMeshPro text to the string carried by an "UpdateTMP" event. The handler is registered
 * on this GameObject, so only events sent to this object reach it.
 */
using TMPro;
using UnityEngine;

namespace almost
{
    public class TMPUpdater : MonoBehaviour
    {
        public TextMeshPro text;
        private void Awake()
        {

            Opsive.Shared.Events.EventHandler.RegisterEvent<string>(gameObject, "UpdateTMP", UpdateText);
        }
        private void OnDestroy()
        {
            Opsive.Shared.Events.EventHandler.UnregisterEvent<string>(gameObject, "UpdateTMP", UpdateText);
        }

        private void UpdateText(string value)
        {
            text.text = value;
        }
    }

}
