/*
 * A Setting whose choices are the resolutions Unity reports for the screen. Until a choice is
 * saved, its index defaults to the current resolution's position in that list.
 */
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "WeedShop3/GameSettingResolution")]
    public class ResolutionSetting : Setting
    {
        public override int Index
        {
            get
            {
                // Each read resizes values to one slot per resolution, so base code that checks
                // values.Length sees the right count.
                values = new SettingValue[Resolutions.Length];
                return PlayerPrefs.GetInt("Setting_" + name, System.Array.IndexOf(Screen.resolutions, Screen.currentResolution));
            }
            set { PlayerPrefs.SetInt("Setting_" + name, value); }
        }

        public Resolution[] Resolutions => Screen.resolutions;

        public override string TextValue(int value)
        {
            Resolution res = Resolutions[value];
            return res.width + " x " + res.height + "[" + res.refreshRate + "Hz]";
        }

        /// <summary>
        /// Value is the stored index itself, never a value taken from values.
        /// </summary>
        public override int Value => Index;
    }
}
