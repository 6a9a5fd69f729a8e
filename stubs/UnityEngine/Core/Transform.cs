// Stand-in for Unity's Transform: the parent/child tree and local/world placement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        private Vector3 m_localPosition;
        private Quaternion m_localRotation = Quaternion.identity;
        private Vector3 m_localScale = Vector3.one;

        protected Transform() { }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_children.Count)
                throw new UnityException("Transform child out of bounds");
            return m_children[index];
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_children.Count; i++)
                yield return m_children[i];
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        /// <summary>
        /// Internal in this stub, while Unity's lossyScale is public.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                var s = m_localScale;
                return (object)m_parent == null ? s : Vector3.Scale(m_parent.lossyScale, s);
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = m_localRotation * Vector3.Scale(m_localScale, point) + m_localPosition;
            return (object)m_parent == null ? p : m_parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if ((object)m_parent != null)
                point = m_parent.InverseTransformPoint(point);
            var p = Quaternion.Inverse(m_localRotation) * (point - m_localPosition);
            return new Vector3(Divide(p.x, m_localScale.x), Divide(p.y, m_localScale.y), Divide(p.z, m_localScale.z));
        }

        private static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void Rotate(Vector3 axis, float angle)
        {
            m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == (object)m_parent)
                return;
            for (var t = parent; (object)t != null; t = t.m_parent)
            {
                if ((object)t == this)
                    throw new UnityException("Cannot make a Transform a child of itself");
            }
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            bool wasActive = m_go.activeInHierarchy;

            if ((object)m_parent != null)
                Engine.RemoveRef(m_parent.m_children, this);
            m_parent = parent;
            if ((object)parent != null)
            {
                parent.m_children.Add(this);
                Engine.MoveToScene(m_go, parent.m_go.m_scene);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = (object)parent == null ? Vector3.one : parent.lossyScale;
                m_localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }

            bool isActive = m_go.activeInHierarchy;
            if (wasActive && !isActive)
                Engine.Deactivate(m_go);
            else if (!wasActive && isActive)
                Engine.Activate(m_go);
        }

        public void SetSiblingIndex(int index)
        {
            // A root Transform keeps its place here, while Unity reorders it among the scene's
            // root objects.
            if ((object)m_parent == null)
                return;
            var siblings = m_parent.m_children;
            Engine.RemoveRef(siblings, this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var child in t.m_children)
                {
                    if (child.m_go.m_name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                    return null;
                t = next;
            }
            return t;
        }

        internal void CopyPlacementFrom(Transform source)
        {
            m_localPosition = source.m_localPosition;
            m_localRotation = source.m_localRotation;
            m_localScale = source.m_localScale;
        }

        // Attaches a child without touching its local placement or sending messages (building a copy).
        internal void AttachRaw(Transform child)
        {
            child.m_parent = this;
            m_children.Add(child);
        }

        // Swaps a GameObject's Transform for a subtype (adding a RectTransform), keeping its place in the tree.
        internal static Transform Replace(GameObject go, Type transformType)
        {
            var old = go.m_transform;
            var t = (Transform)Engine.CreateComponent(transformType);
            t.m_go = go;
            t.CopyPlacementFrom(old);
            t.m_parent = old.m_parent;
            if ((object)old.m_parent != null)
                old.m_parent.m_children[Engine.IndexOfRef(old.m_parent.m_children, old)] = t;
            foreach (var child in old.m_children)
            {
                child.m_parent = t;
                t.m_children.Add(child);
            }
            old.m_children.Clear();
            old.m_parent = null;
            old.m_destroyed = true;
            go.m_components[Engine.IndexOfRef(go.m_components, (Component)old)] = t;
            go.m_transform = t;
            return t;
        }
    }
}
