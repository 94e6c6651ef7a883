/*
 * Scene grinder that shows ground weed filling up, plays grinding and shaking feedback, and holds
 * the nug being ground. AddedNug reveals the weed mesh and keeps the nug. Each Grind destroys that
 * nug, restarts the grind sound and, for manual grinders, twists the lid back and forth.
 * ScaleWeedInGrinder maps a 0..1 fill to height, and Shake bursts particles briefly.
 */
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Game;
using System;

namespace almost
{
    public class Grinder : MerchObject
    {
        public GameObject lid;
        public GameObject weed;
        public GameObject weedNug { get; set; }

        public Transform lidTarget;
        public Transform weedTop;
        public Transform weedBottom;
        public ParticleSystem particles;
        public bool isElectric;
        PlaySoundResult grindSound;
        protected override void OnEnable()
        {
            base.OnEnable();
            ScaleWeedInGrinder(0);
            weed.SetActive(false);
        }

        public void AddedNug(GameObject nug)
        {
            weed.SetActive(true);
            weedNug = nug;
        }

        /// <summary>
        /// Sign of the next lid twist. It flips after every Grind, so manual twists alternate
        /// direction.
        /// </summary>
        float lastDir = 1;
        public void Grind()
        {
                if(weedNug != null)
                {
                    Destroy(weedNug);
                }

            if (grindSound != null && grindSound.ActingVariation != null)
            {
                grindSound.ActingVariation.Stop(false, false);
            }

            if (!isElectric)
            {


                grindSound = MasterAudio.PlaySound3DAtTransform("grind", transform);
                // Integer Random.Range excludes its max, so each twist turns the lid 45 to 89
                // degrees, blended with any twist still running.
                lid.transform.DOBlendableLocalRotateBy((Vector3.up * UnityEngine.Random.Range(45, 90)) * lastDir, 0.3f);
            }
            else 
            {
                grindSound = MasterAudio.PlaySound3DAtTransform("grindElectric", transform);
            }
            lastDir *= -1;
        }

        public void Shake()
        {
            Debug.Log("Instantiate weed particles");
            MasterAudio.PlaySound3DAtTransform("shake", transform);
            particles.Play();
            SchedulerBase.Schedule(0.2f, () =>
            {
                particles.Stop();
            });
        }

        /// <summary>
        /// size is the fill fraction: 0 puts the weed at weedBottom with zero height, 1 at weedTop
        /// at full height, and 0.5 halfway. Position jumps at once while the Y scale tweens over
        /// 0.3 s.
        /// </summary>
        public void ScaleWeedInGrinder(float size)
        {
            weed.transform.localPosition = Vector3.Lerp(weedBottom.localPosition, weedTop.localPosition, size);
            weed.transform.DOScaleY(size, 0.3f);
        }

    }
}
