/*
 * Behavior tree shared variable holding an NPCCustomer.State, which can be created implicitly from
 * a plain value.
 */
using System;
using BehaviorDesigner.Runtime;
using UnityEngine;
using almost;

[Serializable]
public class SharedCustomerState : SharedVariable<NPCCustomer.State>
{
    public static implicit operator SharedCustomerState(NPCCustomer.State value) { return new SharedCustomerState { Value = value }; }
}
