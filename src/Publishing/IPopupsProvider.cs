/*
 * Popup display contract for named locations. It offers a show coroutine that hands back a handle
 * and reports the result, a direct Show that returns a handle, and a content state for each
 * location. Providers also publish content state changes keyed by location string.
 */
namespace TabTale.Publishing
{
    using System.Collections;

    public enum PopupEndResult
    {
        Unknown, Fail, Click, Close, NoContent
    }

    /// <summary>
    /// A handle is also a result whose value is a PopupEndResult, and it carries an id.
    /// </summary>
    public interface IPopupHandle : IResult<PopupEndResult>
    {
        string Id { get; }
    }

    public delegate void PopupHandleReceiver(IPopupHandle handle);
    public delegate void PopupResultHandler(IPopupHandle handle, PopupResult result);

    public enum ContentState
    {
        Ready, NotReady, Unknown
    }

    public delegate void ContentStateChangeHandler(string location, ContentState oldState, ContentState newState);

    public interface IPopupsProvider : IInterface, IService, IMultiPublisher<string, ContentStateChangeHandler>
    {
        IEnumerator GetShowRoutine(string location, PopupHandleReceiver handleReceiver, PopupResultHandler resultHandler);

        IPopupHandle Show(string location, PopupResultHandler handler);

        ContentState GetContentState(string location);
    }
}
