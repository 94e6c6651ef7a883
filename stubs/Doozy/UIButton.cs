// Stand-in for Doozy's UIButton: ExecuteClick raises its OnClick callbacks.
using UnityEngine;
using UnityEngine.Events;

namespace Doozy.Engine.UI
{
    public class UIButton : MonoBehaviour
    {
        public string ButtonCategory = "General";
        public string ButtonName = "";
        public bool Interactable = true;
        public UnityEvent OnClick = new UnityEvent();

        public void ExecuteClick(bool debug = false) { if (Interactable) OnClick.Invoke(); }
    }
}
