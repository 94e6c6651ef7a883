using LordaDex;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

namespace almost.WF
{
    public static class WFHelp
    {
        #region Variables

        static readonly SortedDictionary<long, string> abbrevations = new SortedDictionary<long, string>()
        {
            { 1000, "K" },
            { 1000000, "M" },
            { 1000000000, "B" },
            { 1000000000000, "T" }
        };

        #endregion

        /// <summary>
        /// Format the input cash string with K or M.
        /// Cannot use like %.2f, because if value is K or M the decimals can not be only 2.
        /// </summary>
        public static string FormatedCashString(long cash, int decimals = 2)
        {
            return AbbreviateNumber(cash, decimals);
        }

        /// <summary>
        /// Format the input in seconds as hours, rounded up to one decimal.
        /// </summary>
        /// <param name="time">Input time in seconds.</param>
        public static string FormatedTimeString(float time)
        {
            // Seconds are converted to hours and rounded up to tenths. 5400 s gives 1.5; 3601 s
            // gives 1.1.
            return (Mathf.CeilToInt(time / 60 / 60 * 10) * 0.1f).ToString();
        }

        /// <summary>
        /// Abbreviate input number.
        /// </summary>
        public static string AbbreviateNumber(float number, int decimals)
        {
            // The scan runs from the largest key down, so the biggest matching suffix wins.
            // 1,234,567 with 2 decimals gives "1.23M". Abs lets negatives get a suffix too.
            for (int i = abbrevations.Count - 1; i >= 0; i--)
            {
                KeyValuePair<long, string> pair = abbrevations.ElementAt(i);
                if (Mathf.Abs(number) >= pair.Key)
                {
                    return Math.Round((number / pair.Key), decimals) + pair.Value;
                }
            }

            // Below 1000 no suffix is used and the value rounds up: 12.3 gives "13".
            return Mathf.CeilToInt(number).ToString();
        }
    }
}
