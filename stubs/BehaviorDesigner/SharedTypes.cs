// Stand-in for BehaviorDesigner's built-in shared variable types that src/ uses and does not define.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public class SharedInt : SharedVariable<int> { public static implicit operator SharedInt(int value) => new SharedInt { mValue = value }; }

    [Serializable]
    public class SharedString : SharedVariable<string> { public static implicit operator SharedString(string value) => new SharedString { mValue = value }; }

    [Serializable]
    public class SharedVector3 : SharedVariable<Vector3> { public static implicit operator SharedVector3(Vector3 value) => new SharedVector3 { mValue = value }; }
}
