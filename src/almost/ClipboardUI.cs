/*
 * Keeps one floating label per attached transform. AttachClipboard with true instantiates a label
 * under this object and binds it to the target; with false it finds the label bound to that target
 * and destroys it. The handler is registered only while this component is enabled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
    public class ClipboardUI : MonoBehaviour
    {
        public GameObject clipboardText;
        public List<ClipboardText> clipboardTexts = new List<ClipboardText>();

        private void OnEnable()
        {
            EventHandler.RegisterEvent<Transform, bool>("AttachClipboard", AttachClipboard);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<Transform, bool>("AttachClipboard", AttachClipboard);
        }
        public void AttachClipboard(Transform target, bool isAttach)
        {
            // Attach does not check for an existing label, so attaching a target twice creates two
            // labels, and each detach removes only the first one found.
            if (isAttach)
            {
                ClipboardText text = Instantiate(clipboardText, transform).GetComponent<ClipboardText>();
                text.Setup(target);
                clipboardTexts.Add(text);
                return;
            }
            ClipboardText res = clipboardTexts.FirstOrDefault(x => x.target == target);
            if (res != null)
            {
                clipboardTexts.Remove(res);
                Destroy(res.gameObject);
            }
        }
    }
}
