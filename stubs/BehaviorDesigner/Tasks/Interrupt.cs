// Stand-in for BehaviorDesigner's Interrupt and BehaviorReference: an interrupt keeps the status it was interrupted with; a reference keeps its external trees.
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class Interrupt : Decorator
    {
        public TaskStatus InterruptStatus { get; private set; } = TaskStatus.Inactive;
        public void DoInterrupt(TaskStatus status) => InterruptStatus = status;
        public override void OnStart() => InterruptStatus = TaskStatus.Inactive;
        public override TaskStatus OnUpdate() => InterruptStatus == TaskStatus.Inactive ? TaskStatus.Running : InterruptStatus;
        public override void OnEnd() => InterruptStatus = TaskStatus.Inactive;
    }

    public abstract class BehaviorReference : Action
    {
        [Tooltip("External behavior array that this task should reference")]
        public ExternalBehavior[] externalBehaviors;
        public virtual ExternalBehavior[] GetExternalBehaviors() => externalBehaviors;
        public override void OnReset() => externalBehaviors = null;
    }
}
