/*
 * Kills a character on request: the KillPlayer event sent to this GameObject calls ImmediateDeath
 * on the given object's Health, then shows an instant YOU'RE DEAD! hint for 1.5 seconds.
 */
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

namespace almost
{
    public class KillerSpawner : MonoBehaviour
    {

        protected void OnEnable()
        {
            EventHandler.RegisterEvent<GameObject>(gameObject, "KillPlayer", Kill);
        }

        protected void OnDisable()
        {
            EventHandler.UnregisterEvent<GameObject>(gameObject, "KillPlayer", Kill);
        }


        void Kill(GameObject m_Character)
        {
            Debug.LogError("Killl " + m_Character);
            Health health = m_Character.GetComponent<Health>();
            if (health != null)
            {
                health.ImmediateDeath();
            }
            // The hint is shown even when the object has no Health and nothing is killed.
            EventHandler.ExecuteEvent<HintData>("ShowHint", new HintData { instant =  true , message = "YOU'RE DEAD!", timeShown = 1.5f});
        }
    }
}
