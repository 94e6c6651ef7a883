// Stand-in for RayFire's RayfireRigid: Initialize/ResetRigid/Demolish keep its state, and Demolish raises the demolition event; nothing is fractured.
using System;
using UnityEngine;

namespace RayFire
{
    [Serializable]
    public class RFDemolitionEvent
    {
        public delegate void EventAction(RayfireRigid rigid);
        public event EventAction LocalEvent;
        public static event EventAction GlobalEvent;
        internal void Raise(RayfireRigid rigid) { LocalEvent?.Invoke(rigid); GlobalEvent?.Invoke(rigid); }
    }

    [Serializable]
    public class RFReferenceDemolition
    {
        public GameObject reference;
    }

    public class RayfireRigid : MonoBehaviour
    {
        public bool initialized;
        public bool demolished;
        public RFDemolitionEvent demolitionEvent = new RFDemolitionEvent();
        public RFReferenceDemolition referenceDemolition = new RFReferenceDemolition();

        public void Initialize() => initialized = true;
        public void ResetRigid() { demolished = false; gameObject.SetActive(true); }

        public void Demolish()
        {
            if (demolished) return;
            demolished = true;
            demolitionEvent.Raise(this);
        }
    }
}
