// Stand-in for Unity's UnityEngine.Object: identity, name, Unity's null after Destroy, Instantiate, Find.
using System;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        public int GetInstanceID() { return 0; }
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static void Destroy(Object obj) { }
        public static void Destroy(Object obj, float t) { }
        public static void DestroyImmediate(Object obj) { }
        public static void DestroyObject(Object obj) { }
        public static void DestroyObject(Object obj, float t) { }
        public static void DontDestroyOnLoad(Object target) { }
        public static Object Instantiate(Object original) { return null; }
        public static T Instantiate<T>(T original) where T : Object { return null; }
        public static T FindObjectOfType<T>() where T : Object { return null; }
        public static T[] FindObjectsOfType<T>() where T : Object { return new T[0]; }
        public static Object FindObjectOfType(Type type) { return null; }
        public static Object[] FindObjectsOfType(Type type) { return new Object[0]; }
    }
}
