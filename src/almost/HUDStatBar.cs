/*
 * Base stat widget: subclasses set its label through OnValueChange and can override
 * OnValueIncrease, which does nothing here.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;
using DG.Tweening;

namespace almost
{
    public class HUDStatBar : MonoBehaviour {
        public Text text;
        public Image icon;

        public virtual void OnValueChange(string value)
        {
            text.text = value;
        }

        public virtual void OnValueIncrease(bool isIncrease){}
    }
}
