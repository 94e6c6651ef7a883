/*
 * Forces an immediate layout rebuild of this object's RectTransform once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;


public class ForceUpdateCanvas : MonoBehaviour
{
    void Start() {
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }
}
