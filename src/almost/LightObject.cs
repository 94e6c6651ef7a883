/*
 * Restores a lamp's on/off state from the item's saved payload during setup. TurnLightOn writes
 * the state back into the payload and drives the Light components and the emission colour of the
 * listed renderers.
 */
using UnityEngine;
namespace almost
{
    [System.Serializable]
    public class LightSettings
    {
        public bool isOn;
        public Color color = Color.white;
        public float intensity = 1;
    }
    public class LightObject : DecoObject
    {
        public Light[] lightComp;
        public Renderer[] lightRend;
        public LightSettings lightSettings;
        public bool disableRenderer;

        protected override void OnSetup(ItemData data)
        {
            base.OnSetup(data);
            lightSettings = data.GetPayload<LightSettings>();
            // Items saved without a payload start off, white, at intensity 1.
            if (lightSettings == null) lightSettings = new LightSettings();
            TurnLightOn(lightSettings.isOn);
        }
        public bool IsOn => lightSettings == null ? false : lightSettings.isOn;
        public void TurnLightOn(bool isOn)
        {
            lightSettings.isOn = isOn;
            itemData.SetPayload(lightSettings);
            foreach (var comp in lightComp) comp.enabled = isOn;
            // Exposure is 0.5831 when on and -10.4169 when off. The colour is therefore scaled by
            // about 1.5 when on and by about 0.00073 when off, which leaves the glow essentially
            // dark.
            var exposure = (IsOn ? 1 :  -10) - 0.4169f;
            var color = lightSettings.color;
            color *= Mathf.Pow(2f, exposure);
            foreach (var rend in lightRend)
            {
                // With disableRenderer set, the renderer objects are also hidden while the light
                // is off.
                if(disableRenderer) rend.gameObject.SetActive(isOn);
                // Renderer.material gives this renderer its own material instance, so other
                // objects that share the material are not changed.
                rend.material.SetColor("_EmissionColor", color);
            }
        }

        private void GetComps()
        {
            lightComp = GetComponentsInChildren<Light>();
        }
    }
}
