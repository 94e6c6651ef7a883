// Stand-in for Aura 2's camera component: a plain component that can be switched on and off.
using UnityEngine;

namespace Aura2API
{
    public class AuraCamera : MonoBehaviour { }
}
