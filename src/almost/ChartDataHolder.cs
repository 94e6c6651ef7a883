/*
 * Defines a chart entry and the list row that shows it: a legend swatch in the entry's color, its
 * icon and its upper-cased description.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace almost
{
    [System.Serializable]
    public class ChartData
    {
        public string dataName;
        public Color color;
        public float number;
        public Sprite icon;
        /// <summary>
        /// Unity does not serialize auto-properties, so percentage and description are filled at
        /// runtime by the pie chart UI's percent pass rather than in the inspector.
        /// </summary>
        public float percentage { get; set; }
        public string description { get; set; }
    }

    public class ChartDataHolder : ItemHolder<ChartData>
    {
        public Image legend;
        public Image icon;
        public Text dataText;
        

        #region unity Events

        public override void RefreshViews()
        {
            base.RefreshViews();
            legend.color = this.item.color;
            icon.sprite = item.icon;
            dataText.text = item.description.ToUpper();
        }

        #endregion

        
    }
}
