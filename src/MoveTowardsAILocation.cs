/*
 * A MoveTowardsLocation tagged Universal, Customer or Staff; UseObject leaves such locations out.
 */
using Opsive.UltimateCharacterController.Objects.CharacterAssist;
using System;
using UnityEngine;

public class MoveTowardsAILocation : MoveTowardsLocation
{
    public Type type;

    public enum Type
    {
        Universal, Customer, Staff
    }
}
