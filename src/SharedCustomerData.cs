/*
 * Behavior tree shared variable holding CustomerData, which can be created implicitly from a plain
 * value.
 */
using System;
using BehaviorDesigner.Runtime;
using UnityEngine;
using almost;

[Serializable]
public class SharedCustomerData : SharedVariable<CustomerData>
{
    public static implicit operator SharedCustomerData(CustomerData value) { return new SharedCustomerData { Value = value }; }
}
