/*
 * A ScriptableObject describing one game option, with its chosen index stored in PlayerPrefs under
 * "Setting_" plus the asset name. When useValue is set, the index is itself the value and is shown
 * as a number. Otherwise the index selects an entry in values, whose title is displayed and whose
 * value is returned.
 */
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "WeedShop3/GameSetting")]
    public class Setting : ScriptableObject
    {
        public enum Group
        {
            Game = 0,
            Graphics = 1,
            Audio = 2,
            Controls = 3
        }

        public enum Type
        {
            SFXVolume = 0,
            MusicVolume = 1,
            InvertAim = 2,
            AimSensitivity = 3,
            CursorSensitivity = 4,
            Quality = 5,
            Shadows = 6,
            Fullscreen = 7,
            Resolution = 8,
            Difficulty = 9,
            Brigtness = 10,
            Vsync = 11,
            FX = 12,
            GrowIndicator = 13,
            Highlight = 14,
            UISize = 15,
            UIAuto = 16,
            TVVolume = 17,
            AutoSave = 18
        }

        public enum Difficulty
        {
            Chill = 0,
            Average = 1,
            Trippy = 2,
            Hardcore = 3
        }

        public Group settingGroup;
        public Type settingType;
        public int defaultValue;
        public string description;
        public SettingValue[] values;
        public bool useValue;
        public Vector2 valueRange;
        public bool applyInstantly;

        public virtual int Index
        {
            // The key comes from the asset name, so two assets with the same name share one stored
            // choice. Reads give defaultValue until a value is saved.
            get => PlayerPrefs.GetInt("Setting_" + name, defaultValue);
            set { PlayerPrefs.SetInt("Setting_" + name, value); }
        }

        public virtual string TextValue(int value)
        {
            if (useValue)
            {
                return value.ToString();
            }
            // An index past the end of values shows "None"; for example, with three values, index
            // 3 gives "None".
            return value < values.Length ? values[value].title : "None";
        }
        public virtual int Value
        {
            get
            {
                // For example, with values {Low,0},{High,2} and Index 1, Value is 2.
                if (!useValue)
                {
                    return values[Index].value;
                }
                return Index;
            }
        }
    }
}
