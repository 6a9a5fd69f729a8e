// Stand-in for Unity's Transform: the parent/child tree and local/world placement.
using System.Collections;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        public Transform parent { get { return null; } set { } }
        public int childCount { get { return 0; } }
        public Transform root { get { return this; } }
        public Transform GetChild(int index) { return null; }
        public void SetParent(Transform parent) { }
        public void SetParent(Transform parent, bool worldPositionStays) { }
        public void SetAsFirstSibling() { }
        public void SetAsLastSibling() { }
        public void SetSiblingIndex(int index) { }
        public int GetSiblingIndex() { return 0; }
        public Transform Find(string name) { return null; }
        public void DetachChildren() { }
        public bool IsChildOf(Transform parent) { return false; }
        public IEnumerator GetEnumerator() { yield break; }
    }
}
