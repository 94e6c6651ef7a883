/*
 * When this object receives the plant-ready event, the weed's own ready particles are despawned
 * through the particle manager and a local particles object is shown instead. Only events sent to
 * this game object are heard, and only while it is enabled.
 */
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
    public class PlantParticlesOnReady : MonoBehaviour
    {
        public GameObject particles;

        private void OnEnable()
        {
            EventHandler.RegisterEvent<WeedObject>(gameObject, "OnPlantReady", OnReady);
        }

        private void OnReady(WeedObject weed)
        {
            if(weed.readyParticles != null)
            {
                ParticleManager.Instance.Despawn(weed.readyParticles.transform);
            }

            particles.SetActive(true);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<WeedObject>(gameObject, "OnPlantReady", OnReady);
        }
    }
}
