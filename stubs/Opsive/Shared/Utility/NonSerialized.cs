// Stand-in for Opsive's Opsive.Shared.Utility.NonSerialized marker attribute.
using System;

namespace Opsive.Shared.Utility
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class NonSerialized : Attribute { }
}
