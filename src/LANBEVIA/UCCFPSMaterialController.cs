/*
 * Keeps first-person arm visibility in step with the character's perspective and a force-visible
 * flag. Perspective events store the new perspective and pass it to the base handler, then re-show
 * the arms if forced. A respawn replays a first-person change after a short delay.
 */
using Opsive.Shared.Events;
using UnityEngine;

namespace LANBEVIA
{
    public class UCCFPSMaterialController : FPSMaterialController
    {


        [SerializeField] protected bool m_ForceVisible;

        bool _FirstPersonPerspective;

        public bool ForceVisible
        {
            get => m_ForceVisible;
            // Clearing the flag hides the arms only while in first person; in third person they
            // are left as they are.
            set
            {
                m_ForceVisible = value;
                if (m_ForceVisible)
                    ShowBodyPart(FPSBodyPart.Arms);
                else if (_FirstPersonPerspective)
                    HideBodyPart(FPSBodyPart.Arms);
            }
        }

        void OnEnable()
        {
            EventHandler.RegisterEvent<bool>(gameObject, "OnCharacterChangePerspectives", OnPerspectiveChange);
            EventHandler.RegisterEvent(gameObject, "OnRespawn", OnRespawn);

        }
        /// <summary>
        /// Unregisters the same two handlers registered in OnEnable.
        /// </summary>
        void OnDisable()
        {
            EventHandler.UnregisterEvent<bool>(gameObject, "OnCharacterChangePerspectives", OnPerspectiveChange);
            EventHandler.UnregisterEvent(gameObject, "OnRespawn", OnRespawn);

        }

        void OnPerspectiveChange(bool isFirstPerson)
        {
            _FirstPersonPerspective = isFirstPerson;
            OnPerspectiveChanged(_FirstPersonPerspective);
            // Runs after the base call, so a forced show has the last word.
            if (_FirstPersonPerspective && m_ForceVisible)
                ShowBodyPart(FPSBodyPart.Arms);
        }

        void OnRespawn()
        {
            // After 0.1 seconds, Change treats the character as first person.
            Invoke(nameof(Change),.1f);
        }

        void Change() { OnPerspectiveChange(true); }

        [ContextMenu("showbutton")]
        void ShowArms()
        { ShowBodyPart(FPSBodyPart.Arms); }
    }
}
