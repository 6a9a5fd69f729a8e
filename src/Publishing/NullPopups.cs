/*
 * Supplies a popup provider that shows nothing: Show returns an empty handle, the show routine
 * ends without calling either handler, content state is always Unknown, and subscribe and
 * unsubscribe calls store nothing. NullService gives it an initializer that completes immediately,
 * and PopupResult pairs an end result with an optional payload.
 */
using System.Collections;

namespace TabTale.Publishing
{
    public struct PopupResult
    {
        public PopupEndResult Result;
        public object Payload;
        public PopupResult(PopupEndResult result, object payload = null)
        {
            Result = result;
            Payload = payload;
        }
        /// <summary>
        /// Explicit cast turns a bare end result into a PopupResult with a null payload, as in
        /// (PopupResult)someEndResult.
        /// </summary>
        public static explicit operator PopupResult(PopupEndResult result)
        {
            return new PopupResult(result);
        }
    }

    public class NullService : IService
    {
        public NullService()
        {

        }

        public ITask GetInitializer(IServiceResolver resolver)
        {
            return resolver.TaskFactory.FromEnumerableAction(Init, "NullService");
        }

        IEnumerator Init()
        {
            yield break;
        }
    }

    public class NullPopupHandle : IPopupHandle
    {
        public NullPopupHandle()
        {
        }
    }

    public class NullPopups : NullService, IPopupsProvider
    {
        public NullPopups()
        {

        }
        /// <summary>
        /// Can be run as a coroutine, but it yields nothing, so neither the handle receiver nor the
        /// result handler is ever invoked.
        /// </summary>
        public IEnumerator GetShowRoutine(string location, PopupHandleReceiver handleReceiver, PopupResultHandler resultHandler)
        {
            yield break;
        }

        public IPopupHandle Show(string location, PopupResultHandler handler)
        {
            return new NullPopupHandle();
        }

        public ContentState GetContentState(string location)
        {
            return ContentState.Unknown;
        }

        public void Subscribe(string location, ContentStateChangeHandler handler)
        {

        }

        public void Subscribe(string location, IRetainer<ContentStateChangeHandler> target, ContentStateChangeHandler handler)
        {

        }

        public void UnSubscribe(ContentStateChangeHandler handler)
        {

        }

        public void UnSubscribe(object target)
        {

        }
    }
}
