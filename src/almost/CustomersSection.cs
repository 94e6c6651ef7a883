/*
 * Each time the section is enabled, it pushes its serialized chart entries into the pie chart;
 * Setup assigns chartData before InitData rebuilds the chart.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class CustomersSection : MonoBehaviour
    {
        public PieChartUI pieChart;
        public List<ChartData> customerData;

        private void OnEnable()
        {
            Setup(customerData);
        }

        public void Setup(List<ChartData> data)
        {
            pieChart.chartData = data;
            pieChart.InitData();
        }
    }
}
