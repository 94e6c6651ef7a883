// Stand-in for DestroyIt's Destructible: keeps hit points; damage lowers them and at zero the object counts as destroyed.
using System;
using UnityEngine;

namespace DestroyIt
{
    public class Destructible : MonoBehaviour
    {
        public float totalHitPoints = 50f;
        public float currentHitPoints = 50f;
        public bool IsDestroyed { get; private set; }
        public event Action DestroyedEvent;
        public event Action DamagedEvent;

        public void ApplyDamage(float amount)
        {
            if (IsDestroyed) return;
            currentHitPoints -= amount;
            DamagedEvent?.Invoke();
            if (currentHitPoints <= 0f) { IsDestroyed = true; DestroyedEvent?.Invoke(); }
        }
    }
}
