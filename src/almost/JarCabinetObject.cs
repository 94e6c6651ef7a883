/*
 * A placable cabinet showing a fill level across six jar visuals. UpdateWeed splits a 0–1 fraction
 * into sixths: full jars get their "full" marker, the next jar is scaled to its share, and the
 * rest are hidden. All fill visuals start hidden, and the cabinet drops with physics when its
 * display is gone and it has no parent.
 */
using UnityEngine;
using Opsive.Shared.StateSystem;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Objects;
using static Opsive.UltimateCharacterController.Items.Actions.ModuleSystem.TwoHandedAmmoModule;
using static Opsive.UltimateCharacterController.Items.Actions.ModuleSystem.ReloadSequenceModule;
using static Opsive.UltimateCharacterController.Items.Actions.ModuleSystem.TriggerModule;
using DG.Tweening;
using Opsive.Shared.Utility;

namespace almost
{
    public class JarCabinetObject : PlacableBaseObject<SpotData>
    {
        public Transform[] weedFill;

        public Transform[] full;

        protected override void OnEnable()
        {
            base.OnEnable();

            // full is indexed in step with weedFill, so it needs at least as many entries.
            for (int i = 0; i < weedFill.Length; i++)
            {
                weedFill[i].gameObject.SetActive(false);
                full[i].gameObject.SetActive(false);
            }
        }

        public override void PickupObject()
        {
            base.PickupObject();
        }

        public override void PlaceObject(GameObject parentObject)
        {
            base.PlaceObject(parentObject);
        }

        /// <summary>
        /// Example for percent 0.25: jar 0 is full, leaving about 0.083; jar 1 is scaled to half
        /// height; jar 2 gets a negative share and is hidden. The i == 5 check shows the last jar
        /// as full at exactly 1, where float subtraction can leave amount just under one sixth.
        /// </summary>
        public void UpdateWeed(float percent)
        {
            float jarSize = 1f / 6;
            float amount = percent;
            for (int i = 0; i < weedFill.Length; i++)
            {
                if (amount > jarSize || (i == 5 && percent == 1))
                {
                    amount -= jarSize;
                    weedFill[i].gameObject.SetActive(true);
                    full[i].gameObject.SetActive(true);
                    weedFill[i].localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    // disable full and enable filled to percent
                    full[i].gameObject.SetActive(false);
                    float localAmount = amount / jarSize;
                    if (localAmount > 0)
                    {
                        weedFill[i].gameObject.SetActive(true);
                        weedFill[i].localScale = new Vector3(1, localAmount, 1);
                    }
                    else
                    {
                        weedFill[i].gameObject.SetActive(false);
                    }
                    amount -= jarSize;
                }
            }
        }

        /// <summary>
        /// Only a cabinet with no parent object falls; one still attached elsewhere stays put.
        /// </summary>
        public override void OnDisplayMissing()
        {
            base.OnDisplayMissing();
            if (parentBO == null)
            {
                var movable = GameObjectExtensions.GetCachedComponent<MovableCarry>(gameObject);
                if (movable)
                {
                    movable.DropWithPhysics(true);
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

    }
}
