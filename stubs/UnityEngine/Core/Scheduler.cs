// Stand-in for Unity's coroutine and Invoke scheduling, run by EngineLoop each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scheduler
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Condition, Child }

        private sealed class InvokeCall
        {
            internal MonoBehaviour owner;
            internal string name;
            internal MethodInfo method;
            internal float time;
            internal bool cancelled;
        }

        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static List<Coroutine> s_endOfFrame = new List<Coroutine>();
        private static readonly List<InvokeCall> s_invokes = new List<InvokeCall>();

        internal static void Clear()
        {
            foreach (var co in s_coroutines)
                co.m_done = true;
            s_coroutines.Clear();
            s_endOfFrame.Clear();
            s_invokes.Clear();
        }

        // ---- coroutines ----

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (owner.m_destroyed || (object)owner.m_go == null || !owner.m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var co in s_coroutines)
            {
                if (co.m_owner == (object)owner && !co.m_done && which(co))
                    co.m_done = true;
            }
        }

        private static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                var top = co.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_done)
                    return;
                if (!moved)
                {
                    co.m_stack.Pop();
                    continue;
                }
                if (WaitFor(co, top.Current))
                    return;
            }
        }

        // Sets what the coroutine waits for; false when it goes on at once (a nested routine, a met condition).
        private static bool WaitFor(Coroutine co, object value)
        {
            co.m_frame = Time.frameCount;
            co.m_waitOn = value;
            if (value == null)
            {
                co.m_wait = Wait.NextFrame;
                return true;
            }
            var seconds = value as WaitForSeconds;
            if (seconds != null)
            {
                co.m_wait = Wait.Seconds;
                co.m_until = Time.time + seconds.m_seconds;
                return true;
            }
            if (value is WaitForEndOfFrame)
            {
                co.m_wait = Wait.EndOfFrame;
                s_endOfFrame.Add(co);
                return true;
            }
            var child = value as Coroutine;
            if (child != null)
            {
                co.m_wait = child.m_done ? Wait.NextFrame : Wait.Child;
                if (!child.m_done)
                    child.m_waiters.Add(co);
                return true;
            }
            var custom = value as CustomYieldInstruction;
            if (custom != null)
            {
                co.m_wait = Wait.Condition;
                return custom.keepWaiting;
            }
            if (value is AsyncOperation)
            {
                co.m_wait = Wait.Condition;
                return true;
            }
            var nested = value as IEnumerator;
            if (nested != null)
            {
                co.m_stack.Push(nested);
                return false;
            }
            co.m_wait = Wait.NextFrame;
            return true;
        }

        private static void Finish(Coroutine co)
        {
            co.m_done = true;
            foreach (var waiter in co.m_waiters.ToArray())
            {
                if (!waiter.m_done && waiter.m_wait == Wait.Child && waiter.m_waitOn == co)
                    Step(waiter);
            }
            co.m_waiters.Clear();
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.m_wait)
            {
                case Wait.NextFrame:
                    return Time.frameCount > co.m_frame;
                case Wait.Seconds:
                    return Time.frameCount > co.m_frame && Time.time >= co.m_until;
                case Wait.Condition:
                    var custom = co.m_waitOn as CustomYieldInstruction;
                    if (custom != null)
                        return !custom.keepWaiting;
                    return ((AsyncOperation)co.m_waitOn).isDone;
                case Wait.Child:
                    return ((Coroutine)co.m_waitOn).m_done;
                default:
                    return false;
            }
        }

        // After Update: resumes what waits on null, seconds, conditions.
        internal static void RunCoroutines()
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (!co.m_done && Ready(co))
                    Step(co);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        internal static void RunEndOfFrame()
        {
            var batch = s_endOfFrame;
            s_endOfFrame = new List<Coroutine>();
            foreach (var co in batch)
            {
                if (!co.m_done && co.m_wait == Wait.EndOfFrame)
                    Step(co);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // ---- Invoke ----

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        {
            var method = Messages.Find(owner.GetType(), name, null);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            s_invokes.Add(new InvokeCall { owner = owner, name = name, method = method, time = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (var call in s_invokes)
            {
                if (call.owner == (object)owner && (name == null || call.name == name))
                    call.cancelled = true;
            }
        }

        internal static void RunInvokes()
        {
            foreach (var call in s_invokes.ToArray())
            {
                if (call.cancelled || call.owner.m_destroyed || Time.time < call.time)
                    continue;
                call.cancelled = true;
                Messages.Call(call.owner, call.method, null);
            }
            s_invokes.RemoveAll(c => c.cancelled);
        }
    }
}
