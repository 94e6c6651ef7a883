/*
 * Sets a CanvasScaler's mode from two settings, once at Start and again whenever OnSettingChanged
 * reports one of them. When autoScale's value is 1, the canvas scales with screen size. Otherwise
 * it uses a constant pixel size with a factor of 0.5 plus setting's value times 0.01.
 */
using Opsive.Shared.Events;
using UI = UnityEngine.UI;
using UnityEngine;

namespace almost
{
    public class UIScaler : MonoBehaviour
    {
        public Setting setting;
        public Setting autoScale;
        public UnityEngine.UI.CanvasScaler canvasScaler;

        private void Start()
        {
            if (autoScale.Value == 1)
            {
                canvasScaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize;
                return;
            }

            canvasScaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ConstantPixelSize;
            // For example, a value of 50 gives a factor of 1.0, and 100 gives 1.5.
            canvasScaler.scaleFactor = 0.5f + setting.Value * 0.01f;
        }
        private void OnEnable()
        {
            // The global setting event is only listened to while this component is enabled.
            EventHandler.RegisterEvent<Setting>("OnSettingChanged", OnSettingChanged);
        }
        private void OnDisable()
        {
            EventHandler.UnregisterEvent<Setting>("OnSettingChanged", OnSettingChanged);
        }
        private void OnSettingChanged(Setting set)
        {
            // Changes to any other setting leave the scaler untouched.
            if (set == setting || set == autoScale)
            {
                if (autoScale.Value == 1)
                {
                    canvasScaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize;
                    return;
                }

                canvasScaler.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ConstantPixelSize;
                canvasScaler.scaleFactor = 0.5f + setting.Value * 0.01f;
            }
        }
    }
}
