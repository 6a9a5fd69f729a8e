// Stand-in for Unity's GameObject: components, activation, tags, lookup by name or tag.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAsset;
        internal bool m_deferred;
        internal SceneData m_scene;
        private string m_tag = "Untagged";

        public GameObject() : this("New Game Object", typeof(Transform)) { }

        public GameObject(string name) : this(name, typeof(Transform)) { }

        public GameObject(string name, params Type[] components) : this(name, TransformTypeOf(components))
        {
            foreach (var type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
            }
        }

        internal GameObject(string name, Type transformType)
        {
            m_name = name;
            Engine.Register(this);
            m_transform = (Transform)Engine.CreateComponent(transformType);
            m_transform.m_go = this;
            m_components.Add(m_transform);
        }

        private static Type TransformTypeOf(Type[] components)
        {
            foreach (var type in components)
            {
                if (typeof(Transform).IsAssignableFrom(type))
                    return type;
            }
            return typeof(Transform);
        }

        public Transform transform { get { return m_transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_transform; (object)t != null; t = t.m_parent)
                {
                    if (!t.m_go.m_activeSelf || t.m_go.m_isAsset)
                        return false;
                }
                return true;
            }
        }

        internal bool ActiveChain
        {
            get
            {
                for (var t = m_transform; (object)t != null; t = t.m_parent)
                {
                    if (!t.m_go.m_activeSelf)
                        return false;
                }
                return true;
            }
        }

        public string tag
        {
            get { return m_tag; }
            // Any tag string is stored here, with null or empty stored as "Untagged". Unity throws
            // a UnityException for a tag that is not defined in its tag list.
            set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        /// <summary>
        /// Any int is kept here. Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public Scene scene { get { return new Scene(m_scene); } }

        public bool CompareTag(string tag) { return m_tag == tag; }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            bool now = activeInHierarchy;
            if (was && !now)
                Engine.Deactivate(this);
            else if (!was && now)
                Engine.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            return AddComponent(componentType, true);
        }

        internal Component AddComponent(Type componentType, bool required)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return m_transform.GetType() == componentType || !m_transform.GetType().IsAssignableFrom(componentType)
                    ? m_transform
                    : Transform.Replace(this, componentType);
            if (required)
            {
                foreach (RequireComponent need in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    foreach (var type in need.Types)
                    {
                        if (type != null && GetComponent(type) == null)
                            AddComponent(type, true);
                    }
                }
            }
            var component = Engine.CreateComponent(componentType);
            component.m_go = this;
            m_components.Add(component);
            Engine.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components)
            {
                if (c is T && !c.m_destroyed)
                    return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                    return c;
            }
            return null;
        }

        // Self and active children only, as Unity does without includeInactive.
        public T GetComponentInChildren<T>()
        {
            var found = new List<T>();
            if (ActiveChain)
                CollectInChildren(found, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (ActiveChain)
                CollectInChildren(found, false);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_transform; (object)t != null; t = t.m_parent)
            {
                if (!t.m_go.ActiveChain)
                    continue;
                var c = t.m_go.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        private bool Collect<T>(List<T> found, bool firstOnly)
        {
            foreach (var c in m_components)
            {
                if (c is T && !c.m_destroyed)
                {
                    found.Add((T)(object)c);
                    if (firstOnly)
                        return true;
                }
            }
            return false;
        }

        private bool CollectInChildren<T>(List<T> found, bool firstOnly)
        {
            if (Collect(found, firstOnly))
                return true;
            foreach (var child in m_transform.m_children)
            {
                var go = child.m_go;
                if (go.m_activeSelf && go.CollectInChildren(found, firstOnly))
                    return true;
            }
            return false;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            bool rootOnly = name[0] == '/';
            var path = name.TrimStart('/').Split('/');
            foreach (var go in Engine.LiveGameObjects())
            {
                if (!go.activeInHierarchy || go.m_name != path[path.Length - 1])
                    continue;
                var t = go.m_transform;
                bool match = true;
                for (int i = path.Length - 2; i >= 0 && match; i--)
                {
                    t = t.m_parent;
                    match = (object)t != null && t.m_go.m_name == path[i];
                }
                if (match && (!rootOnly || (object)t.m_parent == null))
                    return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// A tag that no live object carries gives null in this stub. Unity throws a UnityException
        /// when the tag itself is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.LiveGameObjects())
            {
                if (go.m_tag == tag && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (var go in Engine.LiveGameObjects())
            {
                if (go.m_tag == tag && go.activeInHierarchy)
                    found.Add(go);
            }
            return found.ToArray();
        }
    }
}
