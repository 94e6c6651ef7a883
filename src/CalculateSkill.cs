/*
 * Behavior tree action that turns a staff NPC's job skill into work parameters. On start it reads
 * the skill for the NPC's current job and its Stoned stat into shared variables. Each update then
 * derives movement speed, chill time, work time and work distance from the skill alone and
 * succeeds. The Stoned value is only stored for other tasks to read.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Input;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Items;
using Opsive.Shared.Inventory;
using Opsive.Shared.StateSystem;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using almost;

public class CalculateSkill : Action
{
    public SharedInt skill;
    public SharedInt stoned;
    public SharedFloat movementSpeed;
    public SharedFloat workDistance;
    public SharedFloat workTime, chillTime;

    public float baseDistance = 10f;
    public float minSpeed = 0.8f, speedIncrement = 1f;
    public float maxChillTime = 10f, maxWorkTime = 10f;

    private NPCStaff staff;

    private void InitStaff()
    {
        if (staff == null)
        {
            staff = GetComponent<NPCStaff>();
        }
        skill.Value = (staff.npcData as StaffData).GetSkillValue(staff.Job, true);
        stoned.Value = staff.Data.GetStat(Stat.Type.Stoned).value;
    }

    public override void OnStart()
    {
        base.OnStart();
        InitStaff();
    }

    private void CalculateEfficiency()
    {
        // Speed rises by 5% of speedIncrement per skill point: with minSpeed 0.8 and
        // speedIncrement 1, skill 4 gives 0.8 + 0.2 = 1.0.
        movementSpeed.Value = minSpeed + (speedIncrement * (float)skill.Value * 0.05f);
        // Higher skill shortens breaks, clamped to at least 1: maxChillTime 10 and skill 4 give 6,
        // while skill 12 gives -2, which becomes 1.
        chillTime.Value = Mathf.Clamp(maxChillTime - skill.Value, 1, maxChillTime);
        workTime.Value =  Mathf.Clamp(maxWorkTime - skill.Value, 1, maxWorkTime);
        // Reach grows one unit per skill point, so baseDistance 10 and skill 4 give 14.
        workDistance.Value =  (baseDistance +  (float)skill.Value);
    }

    public override TaskStatus OnUpdate()
    {
        CalculateEfficiency();
        return TaskStatus.Success;
    }
}
