/*
 * A singleton that turns the virtual mouse object on or off whenever the global ShowCursor event
 * fires.
 */
using UnityEngine;
using Rewired.Components;
using Opsive.Shared.Events;
using Rewired.UI;

namespace almost
{
    public class VirtualMouse : Singleton<VirtualMouse>
    {
        public PlayerMouse mouse;

        private void OnEnable()
        {
            EventHandler.RegisterEvent<bool>("ShowCursor", EnableMouse);
        }
        private void OnDisable()
        {
            EventHandler.UnregisterEvent<bool>("ShowCursor", EnableMouse);
        }
        public void EnableMouse(bool isEnable)
        {
            mouse.gameObject.SetActive(isEnable);
            // The same flag is forwarded as HideCross, so showing the cursor also asks for the
            // crosshair to be hidden.
            EventHandler.ExecuteEvent("HideCross", isEnable);
        }

        void HideCursor()
        {
            Cursor.visible = false;
        }

    }
}
