/*
 * Declares a tree task that runs a separate behavior tree as part of the current one; all of its
 * behavior comes from BehaviorReference, and its attributes only supply the editor description,
 * icon and help page.
 */
using UnityEngine;
using Opsive.Shared.Camera;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.StateSystem;
using Opsive.Shared.Utility;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskDescription("Behavior Tree Reference allows you to run another behavior tree within the current behavior tree.")]
    [TaskIcon("BehaviorTreeReferenceIcon.png")]
    [HelpURL("https://www.opsive.com/support/documentation/behavior-designer/external-behavior-trees/")]
    public class BehaviorTreeReference : BehaviorReference
    {
    }
}
