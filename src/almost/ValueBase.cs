/*
 * Base for value types that turns an integer into display text according to its format, with an
 * icon and a colour for presentation.
 */
using System;
using UnityEngine;

namespace almost
{
    public class ValueBase : ScriptableObject
    {
        public enum Format
        {
            Simple,
            Percentage,
            Money,
            Time,
            Weight,
            Other
        }
        public Sprite icon;
        public Color color = Color.white;
        
        public Format valueFormat;

        public string GetValueString(int value)
        {
            // For example, 50 gives "50", "50%", "$50" or "50G"; the Other format uses the
            // overridable GetCustomString.
            switch (valueFormat)
            {
                case Format.Simple:
                    return value.ToString();
                case Format.Percentage:
                    return value.ToString() + "%";
                case Format.Money:
                    return "$" +  value.ToString();
                case Format.Time:
                    return GetTimeString(value);
                case Format.Weight:
                    return value.ToString() + "G";
                default:
                    return GetCustomString(value);
            }
        }

        public virtual string GetCustomString(int value)
        {
            return value.ToString();
        }

        public string GetTimeString(float time)
        {
            // Negative times show as zero and fractions are cut to whole seconds; 3725 gives "1H
            // 2M" and 125 gives "2M 5S".
            if (time < 0) time = 0;
            TimeSpan t = TimeSpan.FromSeconds((int)time);
            if (t.Hours > 0)
                return t.Hours.ToString() + "H " + t.Minutes.ToString() + "M";
            return t.Minutes.ToString() + "M " + t.Seconds.ToString() + "S";
        }
    }
}
