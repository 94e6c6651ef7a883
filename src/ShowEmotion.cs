/*
 * Behavior tree action that shows an emotion through the NPC's emotion controller. It uses the
 * emotion field if set; otherwise it looks the emotion up by type from NPCEmotionManager. It
 * succeeds even when nothing could be shown.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Game;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using almost;

[TaskCategory("Weed")]
[TaskDescription("Show Temporary Emotion")]
public class ShowEmotion : Action
{
    public NPCEmotion.Type emotionType;
    public NPCEmotion emotion;
    public bool isDefault = false;

    private NPCEmotionController emotionController;

    public override void OnStart()
    {
        base.OnStart();
        emotionController = gameObject.GetCachedComponent<NPCEmotionController>();
    }

    public override TaskStatus OnUpdate()
    {
        if (emotion == null)
        {
            // The looked-up emotion is kept in the field, so later runs reuse it and ignore any
            // later change to emotionType.
            emotion = Singleton<NPCEmotionManager>.Instance.GetEmotion(emotionType);
        }
        if (emotion != null && emotionController != null)
        {
            emotionController.ShowEmotion(emotion, isDefault);
        }
        return TaskStatus.Success;
    }
}
