using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    /// <summary>
    /// Base of the game's modal dialogs: an injected view on the dialog's AppModalView. It takes
    /// the back button while it is registered (closing the dialog when it has a close button),
    /// reports its open and close complete through ModalOpenedSignal and ModalClosedSignal (with
    /// the modal's id, the prefab path), and hears the application's return to the foreground.
    /// </summary>
    public abstract class BaseModalView : GameView, IBackButtonListener
    {
        [Inject]
        public IBackButtonService backButtonService { get; set; }

        [Inject]
        public ModalOpenedSignal modalOpenedSignal { get; set; }

        [Inject]
        public ModalClosedSignal modalClosedSignal { get; set; }

        protected AppModalView _appModalView;

        protected override void Awake()
        {
            // Set before base.Awake, which registers the view and so runs AddListeners.
            _appModalView = GetComponent<AppModalView>() ?? gameObject.AddComponent<AppModalView>();
            base.Awake();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            _appModalView.OpenEvent += OnModalOpen;
            _appModalView.OpenCompleteEvent += OnModalOpenComplete;
            _appModalView.CloseCompleteEvent += OnModalCloseComplete;
            if (backButtonService != null)
            {
                backButtonService.AddListener(this);
            }
            if (GameApplication.Instance != null)
            {
                GameApplication.Instance.Events.Resumed += OnResumed;
            }
        }

        protected override void RemoveListeners()
        {
            _appModalView.OpenEvent -= OnModalOpen;
            _appModalView.OpenCompleteEvent -= OnModalOpenComplete;
            _appModalView.CloseCompleteEvent -= OnModalCloseComplete;
            if (backButtonService != null)
            {
                backButtonService.RemoveListener(this);
            }
            if (GameApplication.Instance != null)
            {
                GameApplication.Instance.Events.Resumed -= OnResumed;
            }
            base.RemoveListeners();
        }

        private void OnModalOpen()
        {
            // A pooled dialog opens again; it takes the back button again.
            if (backButtonService != null)
            {
                backButtonService.AddListener(this);
            }
        }

        protected virtual void OnModalOpenComplete()
        {
            if (modalOpenedSignal != null)
            {
                modalOpenedSignal.Dispatch(_appModalView.Id);
            }
        }

        protected virtual void OnModalCloseComplete()
        {
            if (backButtonService != null)
            {
                backButtonService.RemoveListener(this);
            }
            if (modalClosedSignal != null)
            {
                modalClosedSignal.Dispatch(_appModalView.Id);
            }
        }

        protected virtual void OnReturnToForeground()
        {
        }

        private void OnResumed(float secondsAway)
        {
            OnReturnToForeground();
        }

        /// <summary>
        /// Whether the player may close the dialog now; back closes only such a dialog.
        /// </summary>
        protected virtual bool HasCloseButton()
        {
            return true;
        }

        protected void CloseModalView()
        {
            _appModalView.Close();
        }

        public virtual bool HandleBackButtonPress()
        {
            if (!HasCloseButton())
            {
                return false;
            }
            CloseModalView();
            return true;
        }
    }

    /// <summary>
    /// A modal has opened; the payload is its id.
    /// </summary>
    public class ModalOpenedSignal : Signal<string>
    {
    }

    /// <summary>
    /// A modal has closed; the payload is its id.
    /// </summary>
    public class ModalClosedSignal : Signal<string>
    {
    }
}
