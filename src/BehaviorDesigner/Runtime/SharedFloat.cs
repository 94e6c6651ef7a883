/*
 * Shared float variable; the implicit conversion sets the value through the Value property, not
 * the backing field.
 */
using System;

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public class SharedFloat : SharedVariable<float>
    {
        public static implicit operator SharedFloat(float value) { return new SharedFloat { Value = value }; }
    }
}
