/*
 * Adds no members to NPC and uses the base class unchanged.
 */
namespace almost
{
    using UnityEngine;
    using BehaviorDesigner.Runtime;

    public class NPCSimple : NPC
    {
    }
}
