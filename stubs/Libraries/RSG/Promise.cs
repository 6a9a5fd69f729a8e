// Stands in for the RSG promise library: a small promise written from the game's calls.
// A promise settles once; handlers attached after it settled run at once.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise<T>
    {
        /// <summary>Runs onResolved with the value; a rejection nobody handles is logged.</summary>
        void Done(Action<T> onResolved);

        void Done(Action<T> onResolved, Action<Exception> onRejected);

        /// <summary>
        /// Handles a rejection. The returned promise resolves with this one's value; after a
        /// handled rejection it stays pending, so its Done handler does not run too.
        /// </summary>
        IPromise<T> Catch(Action<Exception> onRejected);
    }

    public class Promise<T> : IPromise<T>
    {
        enum State { Pending, Resolved, Rejected }

        State state;
        T value;
        Exception error;
        readonly List<Action> handlers = new List<Action>();

        public void Resolve(T value)
        {
            Settle(State.Resolved, value, null);
        }

        public void Reject(Exception ex)
        {
            Settle(State.Rejected, default(T), ex);
        }

        public void Done(Action<T> onResolved)
        {
            Done(onResolved, ex => UnityEngine.Debug.LogError("Unhandled promise rejection: " + ex));
        }

        public void Done(Action<T> onResolved, Action<Exception> onRejected)
        {
            Then(() => onResolved(value), () => onRejected(error));
        }

        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var next = new Promise<T>();
            Then(() => next.Resolve(value), () => onRejected(error));
            return next;
        }

        void Then(Action resolved, Action rejected)
        {
            Action handler = () =>
            {
                if (state == State.Resolved) resolved();
                else rejected();
            };
            if (state == State.Pending) handlers.Add(handler);
            else handler();
        }

        void Settle(State newState, T newValue, Exception newError)
        {
            if (state != State.Pending)
                throw new InvalidOperationException("The promise is already " + state.ToString().ToLowerInvariant() + ".");
            state = newState;
            value = newValue;
            error = newError;
            var pending = handlers.ToArray();
            handlers.Clear();
            foreach (var handler in pending) handler();
        }
    }
}
