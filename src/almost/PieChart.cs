/*
 * Draws a pie chart from stacked radial images. GeneratePie rebuilds one full-size child image per
 * entry in its color. UpdateValues then sets each fill to the running sum of percentages, so
 * GeneratePie must run first to keep both lists in step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class PieChart : MonoBehaviour
    {
        public RectTransform container;
        public GameObject piePrefab;
        List<ChartData> data;
        List<UnityEngine.UI.Image> pieList;
        public void GeneratePie(List<ChartData> data)
        {

            this.data = data;

            //clear current pie
            Image[] currentPie = container.GetComponentsInChildren<Image>();
            foreach (Image pie in currentPie)
            {
                // Destroy works only in play mode, so edit-mode rebuilds use DestroyImmediate.
                if (Application.isPlaying)
                {
                    Destroy(pie.gameObject);
                }
                else
                {
                    DestroyImmediate(pie.gameObject);
                }

            }

            pieList = new List<Image>();
            //create new pie
            foreach (ChartData s in data)
            {
                GameObject newPie = Instantiate(piePrefab, container);
                newPie.transform.localScale = Vector3.one;
                newPie.transform.rotation = container.rotation;
                newPie.transform.localPosition = Vector3.zero;
                Image pieImage = newPie.GetComponent<Image>();

                pieImage.color = s.color;
                pieList.Add(pieImage);

                RectTransform pieRectTransform = newPie.transform as RectTransform;
                // Moving each new image to the front of the sibling order leaves the first entry
                // drawn on top and the last at the back.
                pieRectTransform.SetAsFirstSibling();
                SetAndStretchToParentSize(pieRectTransform, container);
            }
        }
        public void UpdateValues()
        {
            float total = 0;
            for (int i = 0; i < data.Count; i++)
            {
                total += data[i].percentage;
                pieList[i].fillAmount = total;
            }
        }
        public void SetAndStretchToParentSize(RectTransform _mRect, RectTransform _parent)
        {
            _mRect.anchoredPosition = Vector2.zero;
            _mRect.anchorMin = new Vector2(0, 0);
            _mRect.anchorMax = new Vector2(1, 1);
            _mRect.pivot = new Vector2(0.5f, 0.5f);
            _mRect.sizeDelta = Vector2.zero;
        }
    }
}
