// Stand-in for Opsive's ObjectIdentifier: an ID on an object, matched against abilities' ObjectID (the game added the wheelchair's ID as a constant).
using UnityEngine;

namespace Opsive.Shared.Game
{
    public class ObjectIdentifier : MonoBehaviour
    {
        public const int OBJECT_ID_WHEELCHAIR = 16;
        [SerializeField] protected uint m_ID;
        public uint ID { get => m_ID; set => m_ID = value; }
    }
}
