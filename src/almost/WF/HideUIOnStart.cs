/*
 * Hides this GameObject's UIView, if it has one, as soon as Start runs.
 */
using UnityEngine;
using Doozy.Engine.UI;

namespace almost.WF
{
    public class HideUIOnStart : MonoBehaviour
    {
        void Start()
        {
            UIView uiView = GetComponent<UIView>();
            if (uiView != null)
            {
                uiView.Hide(true);
            }
        }
    }
}
