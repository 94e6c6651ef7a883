using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Action that starts the MoveTowards ability and keeps running until that ability ends.
/// </summary>
public class StartMoveTowardsLocation : Action
{
	private UltimateCharacterLocomotion character;
	private MoveTowards moveTowards;
	private bool isMoving;

	public override void OnStart()
	{
		base.OnStart();
		isMoving = false;
		character = gameObject.GetCachedComponent<UltimateCharacterLocomotion>();

		if (character != null)
			moveTowards = character.GetAbility<MoveTowards>();
	}

	public override TaskStatus OnUpdate()
	{
		// Fails unless the ability uses an independent start location.
		if (moveTowards == null || !moveTowards.IndependentStartLocation){
			return TaskStatus.Failure;
		}

		if (!isMoving)
		{
			// The ability is started only on the first update, and later updates just poll
			// IsActive.
			moveTowards.StartAbility();
			// isMoving is cleared in OnStart, so each new run starts the ability again.
			isMoving = true;
			return TaskStatus.Running;
		}

		// Keep going until the ability stops.
		if (moveTowards.IsActive)
		{
			return TaskStatus.Running;
		}

		// If the ability has stopped then the target has been has been reached.
		isMoving = false;
		return TaskStatus.Success;
	}
}
