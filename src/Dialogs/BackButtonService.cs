using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// Something that may take the device's back button.
    /// </summary>
    public interface IBackButtonListener
    {
        /// <summary>
        /// True when the press was handled; it then goes to no other listener.
        /// </summary>
        bool HandleBackButtonPress();
    }

    public interface IBackButtonService
    {
        void AddListener(IBackButtonListener listener);

        void RemoveListener(IBackButtonListener listener);
    }

    /// <summary>
    /// The back button service, a component of the application object. A back press goes to the
    /// listeners from the last added, until one handles it.
    /// </summary>
    public class BackButtonService : MonoService, IBackButtonService
    {
        /// <summary>
        /// The engine's key code of Escape, which is the device's back button.
        /// </summary>
        private const KeyCode BackKey = (KeyCode)27;

        private readonly List<IBackButtonListener> _listeners = new List<IBackButtonListener>();

        public void AddListener(IBackButtonListener listener)
        {
            _listeners.Remove(listener);
            _listeners.Add(listener);
        }

        public void RemoveListener(IBackButtonListener listener)
        {
            _listeners.Remove(listener);
        }

        private void Update()
        {
            if (Input.GetKeyDown(BackKey))
            {
                HandleBackButton();
            }
        }

        /// <summary>
        /// Passes a back press on; true if a listener handled it.
        /// </summary>
        internal bool HandleBackButton()
        {
            for (int i = _listeners.Count - 1; i >= 0; i--)
            {
                if (i >= _listeners.Count)
                {
                    continue;
                }
                var listener = _listeners[i];
                var unityObject = listener as Object;
                if (!ReferenceEquals(unityObject, null) && unityObject == null)
                {
                    _listeners.RemoveAt(i);
                    continue;
                }
                if (listener.HandleBackButtonPress())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
