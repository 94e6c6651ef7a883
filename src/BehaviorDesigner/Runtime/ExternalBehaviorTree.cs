/*
 * Serializable ExternalBehavior subclass that adds no members of its own.
 */
using System;

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public class ExternalBehaviorTree : ExternalBehavior
    {
    }
}
