/*
 * Base component that keeps the first awakened instance of T in a static field and destroys the
 * whole game object of any later duplicate. A kept instance that sits at the scene root, with
 * m_DontDestroyOnLoad set, also survives scene loads.
 */
using UnityEngine;

namespace LordaDex
{
	public abstract class Singleton< T > : MonoBehaviour where T : MonoBehaviour
	{
		#region Variables

		public bool m_DontDestroyOnLoad = true;
		
		public static T m_Instance = null;

        #endregion

        #region Unity methods

        private void Awake()
        {
            if( m_Instance == null )
            {
                m_Instance = this as T;

                // Unity applies DontDestroyOnLoad only to root objects, hence the parent check.
                if( transform.parent == null && m_DontDestroyOnLoad )
                    DontDestroyOnLoad( gameObject );
            }
            else
            {
                if( this != m_Instance )
                    DestroyImmediate( gameObject );
                return;
            }

            // Only the instance that just took the slot reaches this; duplicates return earlier.
            OnSingletonAwake();
        }

        private void OnDestroy()
        {
            if( m_Instance == this )
                m_Instance = null;
        }

        #endregion

        #region Other methods

        protected virtual void OnSingletonAwake()
        {
        }

        #endregion
	}
}
