/*
 * Base for supplement effects. Init moves the effect to a position, stores the supplement and uses
 * its transform as the target, then calls Animate. Animate and OnAnimationEnd do nothing here and
 * are left for subclasses to override.
 */
using UnityEngine;
using DG.Tweening;
using Opsive.Shared.Game;
using Opsive.Shared.Events;
using DarkTonic.MasterAudio;

namespace almost
{
    public class SupplementFX : MonoBehaviour
    {
        protected Transform m_Target;
        protected SupplementObject m_Supplement;

        public string useSFX;

        public virtual void Init(Vector3 position, SupplementObject supplement)
        {
            this.transform.position = position;
            m_Supplement = supplement;
            m_Target = supplement.transform;

            Animate();
        }

        public virtual void Animate()
        {

        }

        public virtual void OnAnimationEnd()
        {

        }
    }
}
