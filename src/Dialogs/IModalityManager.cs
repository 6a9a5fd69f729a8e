namespace TabTale
{
    /// <summary>
    /// Opens the game's modal dialogs. An overriding modal opens at once, on top of those open;
    /// any other waits until no modal is open. Modals close through their handles.
    /// </summary>
    public interface IModalityManager
    {
        IModalHandle Add(IModalHandle handle, bool isOverriding = true);

        /// <summary>
        /// The open or waiting modal of the id (its prefab path unless set); null if none.
        /// </summary>
        IModalHandle GetById(string id);

        /// <summary>
        /// Drops every waiting modal and removes the open ones, without their close events.
        /// </summary>
        void Reset();

        bool IsOpen { get; }
    }
}
