using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TabTale
{
    /// <summary>
    /// A modal made from a prefab (or a prefab path, loaded when it opens). Its id is the prefab
    /// path, or the prefab's name. A prefab that is not there gives a blank placeholder object,
    /// which opens and closes like any modal.
    /// </summary>
    public class AppModalHandle : IModalHandle
    {
        private readonly string _prefabPath;
        private readonly GameObject _prefab;
        private ModalityManager _manager;
        private AppModalView _view;
        private float _delayClose = -1f;
        private bool _closed;

        public AppModalHandle(string prefabPath)
        {
            _prefabPath = prefabPath;
            Id = prefabPath;
        }

        public AppModalHandle(GameObject prefab)
        {
            _prefab = prefab;
            Id = prefab != null ? prefab.name : "GeneralDialog";
        }

        public event Action<IModalHandle> CloseCompleteEvent = h => { };

        public string Id { get; set; }

        public bool IsCloseOnOutSideTap { get; set; }

        /// <summary>
        /// The open dialog's view; null while waiting and once closed.
        /// </summary>
        public AppModalView View
        {
            get { return _view; }
        }

        public void SetId(string id)
        {
            Id = id;
        }

        public void DelayClose(float seconds)
        {
            _delayClose = seconds;
            if (_view != null && seconds > 0)
            {
                _view.CloseAfter(seconds);
            }
        }

        public void Close()
        {
            if (_view != null)
            {
                _view.Close();
            }
            else if (!_closed)
            {
                Closed();
            }
        }

        internal void Open(ModalityManager manager)
        {
            _manager = manager;
            var pool = Pool();
            GameObject instance;
            if (_prefab == null && pool != null && !string.IsNullOrEmpty(_prefabPath) && pool.IsInPool(_prefabPath))
            {
                instance = pool.Allocate(_prefabPath);
            }
            else
            {
                GameObject prefab = _prefab != null ? _prefab : LoadPrefab(_prefabPath);
                if (prefab != null)
                {
                    instance = Object.Instantiate(prefab);
                }
                else
                {
                    Logger.LogWarning(LoggerModules.GameApplication, "modal prefab " + Id + " is not here - a blank one opens");
                    instance = new GameObject(Id);
                }
            }

            // Kept across scene loads, as views like LevelUpPanelView (which reopens itself at a
            // scene load) and HandlePendingDialogCommand (which skips a pending dialog still open) expect.
            Object.DontDestroyOnLoad(instance);
            _view = instance.GetComponent<AppModalView>() ?? instance.AddComponent<AppModalView>();
            _view.Bind(this);
            DeliverData(instance);
            _view.Open();
            if (_delayClose > 0)
            {
                _view.CloseAfter(_delayClose);
            }
        }

        internal static ObjectPool Pool()
        {
            var application = GameApplication.Instance;
            return application != null ? application.GetObjectPool() : null;
        }

        private static GameObject LoadPrefab(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            var application = GameApplication.Instance;
            if (application != null && application.AssetManager != null)
            {
                return application.AssetManager.GetResource<GameObject>(path);
            }
            return Resources.Load<GameObject>(path);
        }

        /// <summary>
        /// Hands the carried data to the new dialog.
        /// </summary>
        protected virtual void DeliverData(GameObject instance)
        {
        }

        /// <summary>
        /// The view is gone (closed or destroyed).
        /// </summary>
        internal void Closed()
        {
            if (_closed)
            {
                return;
            }
            _closed = true;
            _view = null;
            var manager = _manager;
            _manager = null;
            if (manager != null)
            {
                manager.Remove(this);
            }
            CloseCompleteEvent(this);
        }

        /// <summary>
        /// Removes the view without the close events (the manager's Reset).
        /// </summary>
        internal void Dismiss()
        {
            _closed = true;
            _manager = null;
            var view = _view;
            _view = null;
            if (view != null)
            {
                view.Unbind();
                Object.Destroy(view.gameObject);
            }
        }

        internal void Waiting(ModalityManager manager)
        {
            _manager = manager;
        }
    }

    /// <summary>
    /// A modal that carries data of type T to its IModalDataReciver&lt;T&gt; components.
    /// </summary>
    public class AppModalHandle<T> : AppModalHandle
    {
        private T _data;
        private bool _hasData;

        public AppModalHandle(string prefabPath) : base(prefabPath)
        {
        }

        public AppModalHandle(string prefabPath, T data) : base(prefabPath)
        {
            _data = data;
            _hasData = true;
        }

        public AppModalHandle(GameObject prefab, T data) : base(prefab)
        {
            _data = data;
            _hasData = true;
        }

        /// <summary>
        /// New data; an open dialog gets it at once.
        /// </summary>
        public void SetData(T data)
        {
            _data = data;
            _hasData = true;
            if (View != null)
            {
                DeliverData(View.gameObject);
            }
        }

        protected override void DeliverData(GameObject instance)
        {
            if (!_hasData)
            {
                return;
            }
            foreach (var receiver in instance.GetComponentsInChildren<IModalDataReciver<T>>())
            {
                receiver.SetData(_data);
            }
        }
    }
}
