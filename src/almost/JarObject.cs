/*
 * A single placable jar whose fill mesh is scaled vertically to a 0–1 fraction through UpdateWeed.
 * The fill starts hidden, and the jar drops with physics when its display is gone and it has no
 * parent.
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
    public class JarObject : PlacableBaseObject<SpotData>
    {
        public Transform weedFill;
        protected override void OnEnable()
        {
            base.OnEnable();
            weedFill.gameObject.SetActive(false);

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
        /// The fill is scaled on y only, keeping x and z; 0.4 gives 40% height. Zero or negative
        /// values hide the fill.
        /// </summary>
        public void UpdateWeed(float percent)
        {
            if (percent > 0)
            {
                weedFill.gameObject.SetActive(true);
                weedFill.localScale = new Vector3(weedFill.localScale.x, percent, weedFill.localScale.z);
            }
            else
            {
                weedFill.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Only a jar with no parent object falls; one still attached stays put.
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
