/*
 * Action that forces the target NPC into setState with the configured finished flag and, for
 * customers, applies each entry of reduceStats. It succeeds even when there is no target or no
 * NPC.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;
using Opsive.Shared.Game;
using almost;
using System.Collections.Generic;

public class ScareVictims : Action
{
	public SharedGameObject targetVictim;
    public NPCCustomer.State setState;
    public List<StatValue> reduceStats = new List<StatValue>();
    public bool setFinished;

    public override TaskStatus OnUpdate()
    {
        if(targetVictim.Value != null)
        {
            var victim = targetVictim.Value.GetCachedComponent<NPC>();
            if(victim != null)
            {
                victim.state = setState;
                victim.isFinished = setFinished;

                // Stats are changed only when the NPC is an NPCCustomer; other NPCs get just the
                // state and flag.
                if(reduceStats.Count > 0 && victim as NPCCustomer != null)
                {
                    var customer = victim as NPCCustomer;
                    for (int i = 0; i < reduceStats.Count; i++)
                    {
                        customer.UpdateStat(reduceStats[i].type, reduceStats[i].value);
                    }
                }
            }
        }

        return TaskStatus.Success;
    }
}
