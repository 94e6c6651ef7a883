/*
 * Action that copies Main.Instance.Player into the shared player variable and succeeds in one
 * tick, even when that value is null.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Opsive.Shared.Game;
using UnityEngine;
using almost;

[TaskCategory("Weed")]
public class GetPlayer : Action
{
	public SharedGameObject player;

    public override TaskStatus OnUpdate()
    {
        player.Value = Main.Instance.Player;
        return TaskStatus.Success;
    }
}
