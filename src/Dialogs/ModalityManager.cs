using System.Collections;
using System.Collections.Generic;

namespace TabTale
{
    /// <summary>
    /// The modality manager service, a component of the application object. Open modals form a
    /// stack (the last opened on top); waiting ones open in the order they came, the frame after
    /// the stack empties. Modal views are kept across scene loads; one destroyed otherwise
    /// counts as closed.
    /// </summary>
    public class ModalityManager : MonoService, IModalityManager
    {
        private readonly List<AppModalHandle> _open = new List<AppModalHandle>();
        private readonly List<AppModalHandle> _waiting = new List<AppModalHandle>();

        public bool IsOpen
        {
            get { return _open.Count > 0; }
        }

        public IModalHandle Add(IModalHandle modal, bool isOverriding = true)
        {
            var handle = modal as AppModalHandle;
            if (handle == null)
            {
                Logger.LogError(LoggerModules.GameApplication, "only AppModalHandle modals can be added");
                return modal;
            }

            if (isOverriding || _open.Count == 0)
            {
                _open.Add(handle);
                handle.Open(this);
            }
            else
            {
                _waiting.Add(handle);
                handle.Waiting(this);
            }
            return handle;
        }

        public IModalHandle GetById(string id)
        {
            for (int i = _open.Count - 1; i >= 0; i--)
            {
                if (_open[i].Id == id)
                {
                    return _open[i];
                }
            }
            foreach (var handle in _waiting)
            {
                if (handle.Id == id)
                {
                    return handle;
                }
            }
            return null;
        }

        public void Reset()
        {
            var open = _open.ToArray();
            _open.Clear();
            _waiting.Clear();
            foreach (var handle in open)
            {
                handle.Dismiss();
            }
        }

        internal void Remove(AppModalHandle handle)
        {
            _waiting.Remove(handle);
            if (!_open.Remove(handle))
            {
                return;
            }
            if (_open.Count == 0 && _waiting.Count > 0)
            {
                StartCoroutine(OpenNextWaiting());
            }
        }

        /// <summary>
        /// The next waiting modal opens a frame later, so that one whose view went with its scene
        /// is followed in the scene that comes next.
        /// </summary>
        private IEnumerator OpenNextWaiting()
        {
            yield return null;
            if (_open.Count > 0 || _waiting.Count == 0)
            {
                yield break;
            }
            var next = _waiting[0];
            _waiting.RemoveAt(0);
            _open.Add(next);
            next.Open(this);
        }
    }
}
