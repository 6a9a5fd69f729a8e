using System;

namespace TabTale
{
    /// <summary>
    /// A modal dialog asked for, waiting, open or closed.
    /// </summary>
    public interface IModalHandle
    {
        string Id { get; set; }

        /// <summary>
        /// A tap on the dialog's background closes it.
        /// </summary>
        bool IsCloseOnOutSideTap { get; set; }

        /// <summary>
        /// Closes the dialog the given seconds after it opens.
        /// </summary>
        void DelayClose(float seconds);

        /// <summary>
        /// Closes the open dialog, or drops a waiting one; CloseCompleteEvent follows either way.
        /// </summary>
        void Close();

        event Action<IModalHandle> CloseCompleteEvent;
    }

    /// <summary>
    /// A component of a modal that takes the data its handle carries, right after it is made.
    /// </summary>
    public interface IModalDataReciver<T>
    {
        void SetData(T data);
    }

    /// <summary>
    /// The general dialog's view, which takes the dialog's data.
    /// </summary>
    public interface IGeneralDialog : IModalDataReciver<GeneralDialogData>
    {
    }

    public interface IGeneralDialogService : IService
    {
        IModalHandle Show(GeneralDialogData data, bool isOverriding = true, bool allowClickOutside = false, float delayClose = -1);
    }
}
