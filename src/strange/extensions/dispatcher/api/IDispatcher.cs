using System.Runtime.CompilerServices;

namespace strange.extensions.dispatcher.api
{
	/// <summary>
	/// A dispatcher defines a simple event-based messaging system. A client sends a messsage by dispatching and an event id, 
	/// to which another client is listening. The listening client catches the event for processing. A dispatcher can
	/// also send a data payload along with the event message, should the receiving client require some data to act upon 
	/// the message.
	/// </summary>
	public interface IDispatcher
	{
		/// <param name="eventType"> A dictionary key to the type of event to dispatch.</param>
		void Dispatch(object eventType);

		/// <param name="eventType"> A dictionary key to the type of event to dispatch.</param>
		/// <param name="data"> A piece of data associated with the event. </param>
		void Dispatch(object eventType, object data);
	}

    /// <summary>
    /// Holds ITriggerable targets; Triggerables is their count, not the collection itself.
    /// </summary>
    public interface ITriggerProvider
    {
        /// <summary>
        /// Add and Remove take the same target instance, so keep the reference in order to remove
        /// it later.
        /// </summary>
        void AddTriggerable(ITriggerable target);
        void RemoveTriggerable(ITriggerable target);

        int Triggerables { get; }
    }
}
