// Stand-in for Unity's UnityEngine.Object: identity, name, Unity's null after Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;

        internal int m_id;
        internal string m_name;
        internal bool m_destroying;
        internal bool m_destroyed;

        public Object()
        {
            m_id = ++s_nextId;
        }

        /// <summary>
        /// The name is still returned after the object is destroyed. Unity throws a
        /// MissingReferenceException on a destroyed object.
        /// </summary>
        public string name
        {
            get
            {
                var component = this as Component;
                if (component != null && (object)component.m_go != null)
                    return component.m_go.name;
                return m_name ?? string.Empty;
            }
            set
            {
                var component = this as Component;
                if (component != null && (object)component.m_go != null)
                    component.m_go.name = value;
                else
                    m_name = value;
            }
        }

        internal static bool IsAlive(Object o)
        {
            return (object)o != null && !o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = !IsAlive(a);
            bool bGone = !IsAlive(b);
            if (aGone || bGone)
                return aGone && bGone;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return IsAlive(o); }

        public override bool Equals(object other)
        {
            if (other == null)
                return !IsAlive(this);
            var o = other as Object;
            return (object)o != null && this == o;
        }

        public override int GetHashCode() { return m_id; }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj) { Engine.DestroyLater(obj); }

        public static void DestroyObject(Object obj) { Engine.DestroyLater(obj); }

        public static void DontDestroyOnLoad(Object target) { SceneManagement.SceneManager.KeepOnLoad(target); }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, new Placement(position, rotation));
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = Engine.FindObjects(typeof(T), false);
            var result = new T[found.Count];
            for (int i = 0; i < result.Length; i++)
                result[i] = (T)found[i];
            return result;
        }

        public static Object FindObjectOfType(Type type)
        {
            var found = Engine.FindObjects(type, true);
            return found.Count > 0 ? found[0] : null;
        }

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_id = ++s_nextId;
            copy.m_destroying = false;
            copy.m_destroyed = false;
            return copy;
        }
    }

    internal class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
