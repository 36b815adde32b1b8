/*
 * Generic base for one-instance components. The first T to run Awake becomes instance; any later
 * one destroys its whole GameObject, not just this component. Destroy is deferred, so a subclass's
 * Awake still runs on the duplicate after base.Awake. OnDestroy clears instance only for the
 * registered object, so removing a duplicate keeps the original. Subclasses that override Awake or
 * OnDestroy must call the base.
 */
using UnityEngine;

namespace TeltaNix.Utils
{
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T m_Instance;
        public static T instance
        {
            get { return m_Instance; }
            protected set { m_Instance = value; }
        }

        public static bool IsInstanceExists
        {
            get { return instance != null; }
        }

        protected virtual void Awake()
        {
            if (m_Instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                m_Instance = (T)this;
            }
        }

        protected virtual void OnDestroy()
        {
            if (m_Instance == this)
            {
                m_Instance = null;
            }
        }
    }
}
