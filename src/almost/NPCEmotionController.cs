/*
 * Plays NPCEmotion assets on a skinned mesh by tweening its blend-shape weights and a jaw value,
 * then applies the jaw value to the NPC's jaw bone each frame. ShowEmotion starts one tween for
 * each matching blend shape plus one for the jaw, and counts them in running; while any are still
 * counted, further calls are ignored. A default emotion ramps up and stays, while any other ramps
 * up, holds for blendDuration, then ramps back to 0. Awake needs an NPC component and a skinned
 * mesh before Start plays the default emotion.
 */
using DG.Tweening;
using UnityEngine;

namespace almost
{
    public class NPCEmotionController : MonoBehaviour
    {
        public NPCEmotion defaultEmotion;
        private Mesh sharedMesh;
        public SkinnedMeshRenderer skinnedMeshRenderer;

        private Transform jawTransform;
        public float jaw;
        /// <summary>
        /// The jaw angle in degrees at jaw = 100; LateUpdate scales it linearly, so jaw 50 gives
        /// -10 degrees about the local forward axis.
        /// </summary>
        float maxJaw = -20;
        
        public NPC npc;
        /// <summary>
        /// Number of unfinished tweens started by ShowEmotion.
        /// </summary>
        private int running;

        private void Awake()
        {
            if (skinnedMeshRenderer == null)
            {
                skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
            }

            if (skinnedMeshRenderer != null)
            {
                sharedMesh = skinnedMeshRenderer.sharedMesh;
            }

            npc = GetComponent<NPC>();
            // Needs an NPC component on the same object; the jaw transform is cached once here.
            jawTransform = npc.jawTransform;
        }

        private void Start()
        {
            if (defaultEmotion != null)
            {
                ShowEmotion(defaultEmotion, true);
            }
        }

        public void ShowEmotion(NPCEmotion emotion, bool isDefault)
        {
            // A new emotion cannot interrupt one in progress; the call is dropped, not queued.
            if (running > 0) return;
            
            for (int i = 0; i < emotion.blendSettings.Count; i++)
            {
                var setting = emotion.blendSettings[i];
                // Looked up by name on the shared mesh; a name the mesh lacks gives -1, and that
                // setting is skipped without being counted.
                int index = sharedMesh.GetBlendShapeIndex(setting.blendShapeName);
                if (index >= 0)
                {
                    // Each shape tweens up from 0 rather than from its current weight, so a shape
                    // that is already set jumps to 0 first.
                    float weight = 0;
                    running++;
                    DOTween.To(()=> weight, x=> weight = x, setting.blendWeight, setting.blendSpeed).SetDelay(setting.blendDelay)
                        .OnUpdate(()=>
                        {
                            skinnedMeshRenderer.SetBlendShapeWeight(index, weight);
                        })
                        .OnComplete(()=>
                        {
                            // A default emotion releases its count here and leaves the weight in
                            // place; other emotions stay counted until the return tween ends.
                            if (isDefault)
                            {
                                running--;
                            }
                            else DOTween.To(() => weight, x => weight = x, 0, setting.blendSpeed).SetDelay(setting.blendDuration)
                                .OnUpdate(()=>
                                {
                                    skinnedMeshRenderer.SetBlendShapeWeight(index, weight);
                                })
                                .OnComplete(()=>
                                {
                                    running--;
                                    if (running == 0)
                                    {
                                        ReturnToDefault();
                                    }
                                });
                        });
                }
            }
            // The jaw tween is counted even when no shape matched. With two matching shapes,
            // running reaches 3, and only the last of the three return tweens brings it to 0.
            running++;
            DOTween.To(()=> jaw, x=> jaw = x, emotion.jawSetting.blendWeight, emotion.jawSetting.blendSpeed).SetDelay(emotion.jawSetting.blendDelay)
                .OnComplete(()=>
                {
                    if (isDefault)
                    {
                        running--;
                    }
                    else DOTween.To(() => jaw, x => jaw = x, 0, emotion.jawSetting.blendSpeed).SetDelay(emotion.jawSetting.blendDuration)
                        .OnComplete(()=>
                        {
                            running--;
                            if (running == 0)
                            {
                                ReturnToDefault();
                            }
                        });
                });
        }

        void ReturnToDefault()
        {
        }

        /// <summary>
        /// Plays defaultEmotion up, hold and back to 0 like a non-default emotion, without checking
        /// or changing running.
        /// </summary>
        public void TestEmotion()
        {
            for (int i = 0; i < defaultEmotion.blendSettings.Count; i++)
            {
                var setting = defaultEmotion.blendSettings[i];
                int index = sharedMesh.GetBlendShapeIndex(setting.blendShapeName);
                float weight = 0;
                DOTween.To(()=> weight, x=> weight = x, setting.blendWeight, setting.blendSpeed)
                    .SetDelay(setting.blendDelay)
                    .OnUpdate(()=>
                    {
                        skinnedMeshRenderer.SetBlendShapeWeight(index, weight);
                    })
                    .OnComplete(()=>
                    {
                        DOTween.To(()=> weight, x=> weight = x, 0, setting.blendSpeed)
                            .SetDelay(setting.blendDuration)
                            .OnUpdate(()=>
                            {
                                skinnedMeshRenderer.SetBlendShapeWeight(index, weight);
                            })
                            .OnComplete(()=>
                            {
                                
                            });
                    });
            }
            DOTween.To(()=> jaw, x=> jaw = x, defaultEmotion.jawSetting.blendWeight, defaultEmotion.jawSetting.blendSpeed).SetDelay(defaultEmotion.jawSetting.blendDelay)
                .OnComplete(()=>
                {
                     DOTween.To(()=> jaw, x=> jaw = x, 0, defaultEmotion.jawSetting.blendSpeed).SetDelay(defaultEmotion.jawSetting.blendDuration)
                         .OnComplete(()=>
                         {
                             if (running == 0)
                             {
                                 ReturnToDefault();
                             }
                         });
                });
        }
        
        /// <summary>
        /// Editor helper that overwrites defaultEmotion's blend list with every shape currently
        /// above 0, using that weight as the target and default timings; the jaw setting is kept.
        /// </summary>
        [ContextMenu("Save Current Values")]
        public void GetBlendshapeValues()
        {
            if (defaultEmotion == null) return;

            defaultEmotion.blendSettings.Clear();
            for (int i = 0; i < skinnedMeshRenderer.sharedMesh.blendShapeCount; i++)
            {
                if (skinnedMeshRenderer.GetBlendShapeWeight(i) > 0)
                {
                    defaultEmotion.blendSettings.Add(new BlendSetting() { blendShapeName = skinnedMeshRenderer.sharedMesh.GetBlendShapeName(i), blendWeight = skinnedMeshRenderer.GetBlendShapeWeight(i)});
                }
            }
        }

        private void LateUpdate()
        {
            // Runs after animation and sets the rotation absolutely from npc.jawAngle and the jaw
            // offset, so it does not accumulate from frame to frame.
            if (npc && npc.jawTransform != null)
            {
                jawTransform.localRotation = npc.jawAngle * Quaternion.Euler(maxJaw * jaw * .01f * Vector3.forward);
            }
        }
    }
}
