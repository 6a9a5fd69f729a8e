// Stand-in for Unity's Component and Behaviour: the parts of a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_go;

        public GameObject gameObject { get { return m_go; } }

        public Transform transform { get { return (object)m_go == null ? null : m_go.transform; } }

        public bool CompareTag(string tag) { return m_go.CompareTag(tag); }

        public T GetComponent<T>() { return m_go.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }

        public T GetComponentInParent<T>() { return m_go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && !m_destroyed)
                    Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && (object)m_go != null && m_go.activeInHierarchy; }
        }
    }
}
