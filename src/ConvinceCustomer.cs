/*
 * Behavior tree action where a staff NPC works on the target customer for a time set by skill,
 * then rolls a chance built from skill and the Stoned stat. On success the customer is sent to the
 * shop and the shared animation is set to "Happy", otherwise to "Sad". OnStart must run before
 * OnUpdate, because it caches the customer, the stats and the timer.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Items;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using almost;


public class ConvinceCustomer : Action
{
    public SharedGameObject targetCustomer;
    public SharedString animation;

    public float maxWorkTime = 10f;
    private float workTime = 0f, startTime;


    private NPCCustomer customer;



    public Stat.Type skillType;

    private NPCStaff staff;
    private StaffInventory inventory;

    private int skill, stoned;


    private void InitStaff()
    {
        if (staff == null)
        {
            staff = GetComponent<NPCStaff>();
        }
        if (inventory == null)
        {
            inventory = GetComponent<StaffInventory>();
        }
        skill = (staff.npcData as StaffData).GetSkillValue(skillType, true);
        stoned = staff.Data.GetStat(Stat.Type.Stoned).value;
    }

    public override void OnStart()
    {
        InitStaff();
        startTime = Time.realtimeSinceStartup;
        // Wait time shrinks with skill and never falls below 1 second: maxWorkTime 10 and skill 3
        // give 7 seconds.
        workTime = Mathf.Clamp(maxWorkTime - skill, 1, maxWorkTime);
        // The customer is looked up only when a target is set.
        if (targetCustomer.Value != null)
        {
            customer = targetCustomer.Value.GetCachedComponent<NPCCustomer>();
        }
    }

    public override TaskStatus OnUpdate()
    {


        if(customer == null)
        {
            return TaskStatus.Failure;
        }
        // Real time since startup is used, so the wait ignores Time.timeScale.
        if(Time.realtimeSinceStartup - startTime < workTime)
        {
            return TaskStatus.Running;
        }


        // Chance is skill as a percentage times Stoned, kept within [0.1, 1]: skill 20 and stoned
        // 3 give 0.6, and stoned 0 gives 0, which is raised to 0.1.
        float chance = skill*0.01f*stoned;
        if(chance < 0.1f)
        {
            chance = 0.1f;
        }
        chance = Mathf.Min(chance, 1f);
        if(Random.Range(0.0f,1.0f) < chance)
        {
            customer.IsGoToShop = true;
            customer.GoToShop();


            animation.Value = "Happy";
        }
        else
        {
            animation.Value = "Sad";
        }
        return TaskStatus.Success;

    }
}
