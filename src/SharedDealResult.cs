/*
 * Behavior tree shared variable holding an NPCCustomer.DealResult, created implicitly from a plain
 * value.
 */
using System;
using BehaviorDesigner.Runtime;
using almost;

[Serializable]
public class SharedDealResult : SharedVariable<NPCCustomer.DealResult>
{
    public static implicit operator SharedDealResult(NPCCustomer.DealResult value) { return new SharedDealResult { Value = value }; }
}
