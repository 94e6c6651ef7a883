/*
 * Saved per-event record: success, fail and completion counters, the last start-or-stop and
 * last-success times, and an optional serialized payload for extra data.
 */
namespace almost {

    using System;

    [Serializable]
    public class TrippyEventData {


        public byte[] payload = new byte[0];
        public int s; //success
        public int f; //fails
        public int c; //complete
        public float lA; //lastActivated
        public float lC; //completed

        public virtual void SetPayload<T>(T data) {
            // A null value leaves the previous payload in place.
            if (data != null) {
                payload = Serializer.SerializeValue(data);
            }
        }

        public virtual T GetPayload<T>() {
            // An empty or null payload yields default(T) instead of calling the deserializer.
            if (payload != null && payload.Length != 0) {
                return Serializer.DeserializeValue<T>(payload);
            }
            return default(T);
        }
    }
}
