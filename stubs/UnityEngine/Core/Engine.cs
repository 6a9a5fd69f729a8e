// Stand-in for Unity's native object registry and lifecycle: live objects, Awake/OnEnable/OnDisable/OnDestroy, deferred Destroy.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> s_scriptables = new List<ScriptableObject>();
        internal static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        private static readonly List<Object> s_destroyQueue = new List<Object>();
        private static readonly List<GameObject> s_deferred = new List<GameObject>();
        private static int s_deferDepth;
        internal static int s_assetDepth;
        private static bool s_dirty;

        /// <summary>
        /// Here everything is only marked destroyed and gets no OnDisable or OnDestroy. Unity sends
        /// both when objects go with their scene or on quit. DestroyAll sends them here.
        /// </summary>
        internal static void Clear()
        {
            foreach (var go in s_gameObjects)
            {
                foreach (var c in go.m_components)
                    c.m_destroyed = true;
                go.m_destroyed = true;
            }
            foreach (var so in s_scriptables)
                so.m_destroyed = true;
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_scriptables.Clear();
            s_startQueue.Clear();
            s_destroyQueue.Clear();
            s_deferred.Clear();
            s_deferDepth = 0;
            s_assetDepth = 0;
        }

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            if (s_assetDepth > 0)
            {
                go.m_isAsset = true;
                return;
            }
            go.m_scene = SceneManager.SceneForNewObjects;
            s_gameObjects.Add(go);
            if (s_deferDepth > 0)
            {
                go.m_deferred = true;
                s_deferred.Add(go);
            }
        }

        internal static void Register(ScriptableObject so)
        {
            s_scriptables.Add(so);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
        }

        // The live GameObjects in creation order, for a scan that changes nothing (copy it to destroy while going through).
        internal static List<GameObject> LiveGameObjects()
        {
            Compact();
            return s_gameObjects;
        }

        private static void Compact()
        {
            if (!s_dirty)
                return;
            s_dirty = false;
            s_gameObjects.RemoveAll(g => g.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_scriptables.RemoveAll(s => s.m_destroyed);
        }

        // Live objects of a type: ScriptableObjects, active GameObjects and the components on them.
        internal static List<Object> FindObjects(Type type, bool firstOnly)
        {
            var found = new List<Object>();
            Compact();
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                foreach (var so in s_scriptables)
                {
                    if (!so.m_destroyed && type.IsInstanceOfType(so))
                    {
                        found.Add(so);
                        if (firstOnly)
                            return found;
                    }
                }
                if (type != typeof(Object))
                    return found;
            }
            bool wantsGameObject = type.IsAssignableFrom(typeof(GameObject));
            foreach (var go in s_gameObjects)
            {
                if (go.m_destroyed || !go.activeInHierarchy)
                    continue;
                if (wantsGameObject)
                {
                    found.Add(go);
                    if (firstOnly)
                        return found;
                }
                foreach (var c in go.m_components)
                {
                    if (!c.m_destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                        if (firstOnly)
                            return found;
                    }
                }
            }
            return found;
        }

        internal static Component CreateComponent(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
                throw new ArgumentException("Cannot add a component of type " + type.FullName);
            return (Component)Activator.CreateInstance(type, true);
        }

        // ---- building without messages: scene contents and copies get Awake/OnEnable only once complete ----

        internal static void BeginDefer() { s_deferDepth++; }

        internal static void EndDefer()
        {
            if (--s_deferDepth > 0)
                return;
            var batch = s_deferred.ToArray();
            s_deferred.Clear();
            foreach (var go in batch)
                go.m_deferred = false;
            foreach (var go in batch)
            {
                if (!go.m_destroyed && go.activeInHierarchy)
                    WakeComponents(go);
            }
        }

        internal static void MoveToScene(GameObject go, SceneData scene)
        {
            go.m_scene = scene;
            foreach (var child in go.m_transform.m_children)
                MoveToScene(child.m_go, scene);
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component component)
        {
            var mb = component as MonoBehaviour;
            if (mb == null)
                return;
            s_behaviours.Add(mb);
            var go = mb.m_go;
            if (!go.m_deferred && go.activeInHierarchy)
                Wake(mb);
        }

        // The GameObject became active in the hierarchy: Awake/OnEnable down the tree.
        internal static void Activate(GameObject go)
        {
            if (go.m_deferred || go.m_destroyed || !go.activeInHierarchy)
                return;
            WakeComponents(go);
            foreach (var child in go.m_transform.m_children.ToArray())
            {
                if (child.m_go.m_activeSelf)
                    Activate(child.m_go);
            }
        }

        private static void WakeComponents(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.m_destroyed && go.activeInHierarchy)
                    Wake(mb);
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.m_enabled && !mb.m_enableSent && !mb.m_destroyed && mb.m_go.activeInHierarchy)
            {
                mb.m_enableSent = true;
                Messages.Send(mb, "OnEnable");
                if (!mb.m_started)
                    s_startQueue.Add(mb);
            }
        }

        // The GameObject stopped being active in the hierarchy: OnDisable down the tree, coroutines end.
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null)
                    continue;
                Scheduler.Stop(mb, co => true);
                Disable(mb);
            }
            foreach (var child in go.m_transform.m_children.ToArray())
            {
                if (child.m_go.m_activeSelf)
                    Deactivate(child.m_go);
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_enableSent)
                return;
            mb.m_enableSent = false;
            Messages.Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            var go = mb.m_go;
            if ((object)go == null || go.m_deferred || !go.activeInHierarchy)
                return;
            if (mb.m_enabled)
                Wake(mb);
            else
                Disable(mb);
        }

        internal static void RunStarts()
        {
            while (s_startQueue.Count > 0)
            {
                var batch = s_startQueue.ToArray();
                s_startQueue.Clear();
                foreach (var mb in batch)
                {
                    if (mb.m_destroyed || mb.m_started || !mb.m_enableSent)
                        continue;
                    mb.m_started = true;
                    var routine = Messages.Send(mb, "Start") as System.Collections.IEnumerator;
                    if (routine != null)
                        Scheduler.Start(mb, routine, null);
                }
            }
        }

        // Update, LateUpdate, OnApplicationPause...: to every started, active and enabled script.
        internal static void Broadcast(string message, bool startedOnly)
        {
            Compact();
            foreach (var mb in s_behaviours.ToArray())
            {
                if (!mb.m_destroyed && mb.m_enableSent && (mb.m_started || !startedOnly))
                    Messages.Send(mb, message);
            }
        }

        internal static void Broadcast(string message, Type argType, object arg)
        {
            Compact();
            foreach (var mb in s_behaviours.ToArray())
            {
                if (!mb.m_destroyed && mb.m_enableSent)
                    Messages.Send(mb, message, argType, arg);
            }
        }

        // Lists of engine objects are searched by reference: Unity's Equals treats all destroyed objects as equal.
        internal static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                    return i;
            }
            return -1;
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = IndexOfRef(list, item);
            if (i >= 0)
                list.RemoveAt(i);
        }

        // ---- destruction ----

        internal static void DestroyLater(Object obj)
        {
            if (Object.IsAlive(obj))
                s_destroyQueue.Add(obj);
        }

        internal static void FlushDestroys()
        {
            while (s_destroyQueue.Count > 0)
            {
                var batch = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (var o in batch)
                    DestroyNow(o);
            }
            Compact();
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj) || obj.m_destroying)
                return;
            var go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            var component = obj as Component;
            if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            obj.m_destroying = true;
            if (component != null)
            {
                DestroyComponentMessages(component);
                RemoveRef(component.m_go.m_components, component);
                MarkDestroyed(component);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Messages.Send(obj, "OnDisable");
                    Messages.Send(obj, "OnDestroy");
                }
                obj.m_destroyed = true;
                s_dirty = true;
            }
        }

        internal static void DestroyAll()
        {
            foreach (var go in LiveGameObjects().ToArray())
            {
                if ((object)go.m_transform.m_parent == null)
                    DestroyNow(go);
            }
            foreach (var so in s_scriptables.ToArray())
                DestroyNow(so);
            Compact();
        }

        private static void DestroyComponentMessages(Component component)
        {
            var mb = component as MonoBehaviour;
            if (mb == null)
                return;
            Scheduler.Stop(mb, co => true);
            Disable(mb);
            if (mb.m_awoken)
                Messages.Send(mb, "OnDestroy");
        }

        private static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            CollectTree(go, all);
            foreach (var g in all)
                g.m_destroying = true;
            if (!go.m_deferred && go.activeInHierarchy)
                Deactivate(go);
            foreach (var g in all)
            {
                foreach (var c in g.m_components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && mb.m_awoken && !mb.m_destroyed)
                        Messages.Send(mb, "OnDestroy");
                }
            }
            var parent = go.m_transform.m_parent;
            if ((object)parent != null)
                RemoveRef(parent.m_children, go.m_transform);
            foreach (var g in all)
            {
                foreach (var c in g.m_components)
                    MarkDestroyed(c);
                g.m_destroyed = true;
            }
            s_dirty = true;
        }

        private static void CollectTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go.m_transform.m_children)
                CollectTree(child.m_go, all);
        }

        private static void MarkDestroyed(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                Scheduler.Stop(mb, co => true);
                Scheduler.CancelInvoke(mb, null);
            }
            c.m_destroyed = true;
            s_dirty = true;
        }
    }
}
