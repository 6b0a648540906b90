// Stand-in for the Unity engine: Behaviour, a component that can be enabled and disabled
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        // OnEnable/OnDisable follow the flag while the object is active.
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_gameObject == null || !m_awoken || !m_gameObject.activeInHierarchy) return;
                if (value) Engine.Enable(this); else Engine.Disable(this);
            }
        }
    }
}
