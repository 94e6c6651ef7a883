/*
 * Saved state of one NPCEvent: whether it is active, the TM time it last stopped, and an optional
 * serialized payload for typed subclass data.
 */
using System;
using UnityEngine;

namespace almost
{
    [Serializable]
    public class NPCEventData
    {
        public bool isActive;
        public float lastActive;

        public byte[] payload = new byte[0];

        public virtual void SetPayload<T>(T data)
        {
            // A null argument leaves the previous payload in place.
            if (data != null)
            {
                payload = Serializer.SerializeValue<T>(data);
            }
        }

        public virtual T GetPayload<T>()
        {
            // When nothing is stored, default(T) is returned instead of deserializing.
            if (payload == null || payload.Length == 0)
            {
                return default(T);
            }
            else
            {
                return Serializer.DeserializeValue<T>(payload);
            }
        }

    }
}
