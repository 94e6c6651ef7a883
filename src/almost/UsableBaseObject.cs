/*
 * Base for placeable objects a character can use. While enabled, it listens for an "OnKeepUsing"
 * event on its own GameObject. OnKeepUsing records whether the object is in use and locks movement
 * while it is. Start puts it into the not-in-use state, and the interaction and use checks refuse
 * while it is in use.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using UnityEngine;

namespace almost
{
    public class UsableBaseObject<DT> : BaseObject<DT>,IUsableObject where DT : ItemData , new()
    {
        public bool isInUse { get; set; }
        public virtual bool freeLook => false;

        protected override void OnEnable()
        {
            base.OnEnable();
            // The handler is registered on enable and removed on disable, so a disabled object
            // ignores the event.
            EventHandler.RegisterEvent<GameObject, bool>(gameObject, "OnKeepUsing", OnKeepUsing);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventHandler.UnregisterEvent<GameObject, bool>(gameObject, "OnKeepUsing", OnKeepUsing);
        }

        protected virtual void Start()
        {
            // Runs the stop path once with no character to set the initial state.
            OnKeepUsing(null, false);
        }

        public override bool CanInteract(GameObject character)
        {
            return base.CanInteract(character) && !isInUse;
        }
        public virtual bool CanUse(GameObject character)
        {
            // Use is also refused while the object is carried.
            return !isInUse && !IsPickedUp;
        }

        public virtual void StartUsingObject(GameObject character)
        {
            var useObject = character.GetCachedComponent<UltimateCharacterLocomotion>().GetAbility<UseObject>();
            // Hands this object to the character's UseObject ability, which drives the rest of the
            // use.
            useObject.StartAbility(gameObject);
        }
        
        public virtual void OnKeepUsing(GameObject character, bool isUse)
        {
            if (m_Movable!=null)
            {
                // Movement of the object is blocked for as long as it is in use.
                m_Movable.canMove = !isUse;
            }

            isInUse = isUse;
        }
    }
}
