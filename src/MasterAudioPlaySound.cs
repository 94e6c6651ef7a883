/*
 * Behavior tree action that plays the named MasterAudio sound at this NPC, following its
 * transform. It succeeds without waiting for the sound to finish.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using DarkTonic.MasterAudio;

[TaskCategory("Weed")]
public class MasterAudioPlaySound : Action
{
    public string sound;

    public override void OnStart()
    {
        base.OnStart();
    }

    public override TaskStatus OnUpdate()
    {
        MasterAudio.PlaySound3DFollowTransformAndForget(sound, transform);

        return TaskStatus.Success;
    }
}
