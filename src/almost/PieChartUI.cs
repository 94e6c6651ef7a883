/*
 * Turns raw numbers into shares, then redraws the pie and the legend list. InitData rebuilds the
 * pie images and must run before UpdateValues is used on its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class PieChartUI : MonoBehaviour
    {
        public PieChart chart;
        public ChartDataList list;
        public bool showActualNumers;
        public List<ChartData> chartData;
        public void InitData()
        {
            chart.GeneratePie(chartData);
            UpdateValues();
        }
        public void UpdateValues()
        {
            CalculatePercent();
            chart.UpdateValues();
           list.SetItems(chartData);
        }
        void CalculatePercent()
        {
            float total = 0;
            foreach (ChartData d in chartData)
                total += d.number;
            foreach(ChartData dd in chartData)
            {
                // Each share is number over total. For example, 30 and 10 give 0.75 and 0.25,
                // labelled "A (75%)". The int cast truncates, so one third shows as 33%.
                dd.percentage = dd.number / total;
                if (!showActualNumers)
                {
                    dd.description = $"{dd.dataName} ({((int)(dd.percentage * 100)).ToString()}%)";
                }
                else
                {
                    dd.description = $"{dd.dataName} - {dd.number.ToString()}%";
                }
            }
        }
    }
}
