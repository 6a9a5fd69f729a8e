/*
 * Typed wrapper over System.WeakReference whose Target property casts the untyped target to T.
 */
using System;

namespace TabTale {
    public class WeakReference<T> : WeakReference where T : class {
        public WeakReference(T target) : base(target) { }

        public WeakReference(T target, bool trackResurrection) : base(target, trackResurrection) { }

        public T Target {
            // Yields null once the target is collected, since casting null to a class type
            // succeeds.
            get { return (T)base.Target; }
            set { base.Target = value; }
        }
    }
}
