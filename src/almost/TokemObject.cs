/*
 * Implements a stackable totem piece that glows and periodically releases smoke. When a piece ends
 * up on top of two other totems, it flashes all three in sequence and starts a loop. After a
 * random cooldown, each pass of the loop lights the stack, spawns smoke at the bottom piece, and
 * three times sends a contact-high event to rigidbodies within 5 units. It is reset 14 s later.
 * Between tokes, the glow follows the high level reported by OnHighLevelChanged.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Events;
using UnityEngine;
using Opsive.UltimateCharacterController.Traits;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Traits.Damage;

namespace almost
{
    public class TokemObject : PlacableBaseObject<SpotData> 
    {
        public Renderer renderer;
        /// <summary>
        /// Writes the material's _Blend float; 1 is the idle value, and ShowColor(true) tweens
        /// toward 0. Accessing renderer.material gives this renderer its own material instance.
        /// </summary>
        public float Glow
        {
            set
            {
                renderer.material.SetFloat("_Blend", value);
            }
            get
            {
                return renderer.material.GetFloat("_Blend");
            }
        }

        public Vector2 cooldown;
        public StrainItem weed;
        public Vector2 highRange;

        /// <summary>
        /// totem1 is the grandparent piece, at the bottom, and totem2 is the parent piece, in the
        /// middle.
        /// </summary>
        private TokemObject totem1;
        private TokemObject totem2;
        public override void OnChildAttached(BO childBO)
        {
            base.OnChildAttached(childBO);
            // Guarded so re-attaching the same child does not duplicate its saved item data.
            if (!Data.attachedItems.Contains(childBO.itemData))
            {
                Data.attachedItems.Add(childBO.itemData);
            }
        }

        public override void OnChildDetached(BO childBO)
        {
            if (childBO != null)
            {      
                if (Data.attachedItems.Contains(childBO.itemData))
                {
                    Data.attachedItems.Remove(childBO.itemData);
                } 
            }

            base.OnChildDetached(childBO);
        }

        protected override void OnSetup(ItemData data)
        {
            base.OnSetup(data);
            EventHandler.RegisterEvent<AttributeTracker, HighLevel>("OnHighLevelChanged", OnHighLevel);
            Glow = 1;

            // The same stack check runs here and in PlaceObject, so both restored stacks and newly
            // placed stacks start toking.
            if (parentBO != null && parentBO.parentBO != null)
            {
                totem2 = parentBO.GetComponent<TokemObject>();
                totem1 = parentBO.parentBO.GetComponent<TokemObject>();
                if (totem1 != null && totem2 != null) 
                {
                    InitializeToke();
                }
            }
        }

        private void OnHighLevel(AttributeTracker tracker, HighLevel high)
        {   
            if (tokeOn)
            {
                return;
            }
            // Above 50, the glow drops by 0.01 for each point: a high of 80 tweens to 0.7 and a
            // high of 150 tweens to 0.
            if (tracker.High > 50f)
            {
                float endValue = 1-(tracker.High - 50f)/100f;
                DOTween.To(()=> Glow, x=> Glow = x, endValue, 0.75f);
            }
            else
            {
                Glow = 1;
            }
        }

        public override bool CanPlaceAttachment 
        {
            get 
            {
                // Each piece accepts at most one attachment, which limits a stack to one piece on
                // top of another.
                return attachedObjects.Count < 1;
            }
        }

        public override void PlaceObject(GameObject parentObject)
        {
            base.PlaceObject(parentObject);
            if (parentBO != null && parentBO.parentBO != null)
            {
                totem2 = parentBO.GetComponent<TokemObject>();
                totem1 = parentBO.parentBO.GetComponent<TokemObject>();
                if (totem1 != null && totem2 != null) 
                {
                    InitializeToke();
                }
            }
        }

        public override void PickupObject()
        {
            base.PickupObject();
            // Stops TokeRoutine on this piece when it is lifted off the stack.
            StopAllCoroutines();
        }

        public bool tokeOn;

        public void InitializeToke()
        {
            // The pieces light up 0, 1 and 2 s apart, bottom first. ShowColor applies its delay
            // twice, so the tweens start at 0, 2 and 4 s, and the fade back to 1 starts at 10 s.
            var delay = 5;
            totem1.ShowColor(true, 0);
            totem2.ShowColor(true, 1);
            ShowColor(true, 2);
            totem1.ShowColor(false, delay);
            totem2.ShowColor(false, delay);
            ShowColor(false, delay);
            StartCoroutine("TokeRoutine");
        }

        public void ShowColor(bool isShow, float delay)
        {
            SchedulerBase.Schedule(delay, () => {
                DOTween.To(()=> Glow, x=> Glow = x, isShow ? 0 : 1, 2f).SetDelay(delay);
            });
        }

        IEnumerator TokeRoutine()
        {
            // Loops until StopAllCoroutines runs, waiting a random time between cooldown.x and
            // cooldown.y before each toke.
            while(true)
            {
                yield return new WaitForSeconds(Random.Range(cooldown.x, cooldown.y));
                TokeIt();
            }
        }

        void TokeIt()
        {
            // Setting tokeOn on all three pieces makes OnHighLevel leave their glow alone for the
            // toke's duration.
            tokeOn = true;
            totem1.tokeOn = true;
            totem2.tokeOn = true;
            totem1.ShowColor(true, 0);
            totem2.ShowColor(true, 1);
            ShowColor(true, 2);
            var particle = Singleton<ParticleManager>.Instance.Spawn("tokemSmoke", totem1.transform.position, 30).GetComponent<ParticleSystem>();
            particle.transform.rotation = Quaternion.Euler(new Vector3(270,0,0));
            particle.Play();
            var sound = MasterAudio.PlaySound3DAtTransform("tokemSmoke", totem1.transform);
            // Timeline from the toke: contact-high at 4, 8 and 12 s, smoke stops at 10 s, and
            // lights, flags and sound reset at 14 s.
            SchedulerBase.Schedule(10, () => {
                particle.Stop();
            });
            SchedulerBase.Schedule(14, () => {
                totem1.ShowColor(false, 0);
                totem2.ShowColor(false, 1);
                ShowColor(false, 2);
                tokeOn = false;
                totem1.tokeOn = false;
                totem2.tokeOn = false;
                sound.ActingVariation.Stop();
                particle.Stop();
            });
            SchedulerBase.Schedule(4, GetHigh);
            SchedulerBase.Schedule(8, GetHigh);
            SchedulerBase.Schedule(12, GetHigh);
        }

        private void GetHigh()
        {
            // Queries around the bottom piece, so the effect stays centred on the stack's base.
            Collider[] collider = Physics.OverlapSphere(totem1.transform.position, 5);
            for (int i = 0; i < collider.Length; i++)
            {
                if (collider[i].attachedRigidbody != null)
                {
                    // Fires once per collider, so a rigidbody with several colliders in range
                    // receives several events per pulse.
                    EventHandler.ExecuteEvent<BI, float>(collider[i].attachedRigidbody.gameObject, "GetContactHigh", weed, Random.Range(highRange.x, highRange.y));
                }  
            }
        }

        public override void OnDespawned()
        {
            base.OnDespawned();
            // Removes the global high-level listener registered in OnSetup.
            EventHandler.UnregisterEvent<AttributeTracker, HighLevel>("OnHighLevelChanged", OnHighLevel);
        }
    }
}
