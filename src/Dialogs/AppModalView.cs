using System;
using System.Collections;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// The root component of an open modal. Open and Close take openTime and closeTime seconds
    /// (the length of the dialog's animation), then raise their complete events; once closed the
    /// dialog is destroyed and its handle completes.
    /// </summary>
    public class AppModalView : MonoBehaviour
    {
        public float openTime;
        public float closeTime;

        private AppModalHandle _handle;
        private bool _closing;

        public event Action OpenEvent = () => { };
        public event Action OpenCompleteEvent = () => { };
        public event Action CloseEvent = () => { };
        public event Action CloseCompleteEvent = () => { };

        /// <summary>
        /// The id of the modal's handle (its prefab path), else the object's name.
        /// </summary>
        internal string Id
        {
            get { return _handle != null ? _handle.Id : name; }
        }

        internal void Bind(AppModalHandle handle)
        {
            _handle = handle;
        }

        internal void Unbind()
        {
            _handle = null;
        }

        public void Open()
        {
            _closing = false;
            OpenEvent();
            StartCoroutine(After(openTime, OnOpenComplete));
        }

        public void OnOpenComplete()
        {
            if (!_closing)
            {
                OpenCompleteEvent();
            }
        }

        public void Close()
        {
            if (_closing)
            {
                return;
            }
            _closing = true;
            CloseEvent();
            StartCoroutine(After(closeTime, OnCloseComplete));
        }

        /// <summary>
        /// Ends the close at once (also the end of the close animation).
        /// </summary>
        public void OnCloseComplete()
        {
            if (this == null)
            {
                return;
            }
            StopAllCoroutines();
            _closing = true;
            CloseCompleteEvent();
            Release();
            var pool = AppModalHandle.Pool();
            if (pool != null && pool.Owns(gameObject))
            {
                pool.Release(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// For the dialog's background: closes the dialog if its handle allows it.
        /// </summary>
        public void OnOutsideTap()
        {
            if (_handle != null && _handle.IsCloseOnOutSideTap)
            {
                Close();
            }
        }

        internal void CloseAfter(float seconds)
        {
            StartCoroutine(After(seconds, Close));
        }

        private void OnDestroy()
        {
            Release();
        }

        private void Release()
        {
            var handle = _handle;
            _handle = null;
            if (handle != null)
            {
                handle.Closed();
            }
        }

        private static IEnumerator After(float seconds, Action action)
        {
            if (seconds > 0f)
            {
                yield return new WaitForSeconds(seconds);
            }
            else
            {
                yield return null;
            }
            action();
        }
    }
}
