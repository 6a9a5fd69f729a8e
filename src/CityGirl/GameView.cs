/*
 * Base view for the game's Strange views, handling context registration. If a game context exists
 * at Awake, the view is added and OnRegister runs, and through it AddListeners. Subclasses that
 * override OnRegister or OnUnRegister need base calls to keep AddListeners and RemoveListeners
 * running. OnUpdate is called each frame only after the game has started.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public abstract class GameView : View
    {
        [Inject]
        public GameStateModel gameStateModel { get; set; }

        protected bool _isRegisterFired = false;

        /// <summary>
        /// Late registration for views created without a context. It does nothing if no Strange
        /// context exists or OnRegister has already run.
        /// </summary>
        public void ForceInject()
        {
            if (Context.firstContext == null || _isRegisterFired)
            {
                return;
            }
            bubbleToContext(this, true, true);
            Register();
        }

        protected override void Awake()
        {
            if (GameContext.context != null)
            {
                GameContext.context.AddView(this);
                registeredWithContext = true;
                Register();
            }
            base.Awake();
        }

        private void Register()
        {
            _isRegisterFired = true;
            OnRegister();
        }

        private bool ShouldRegister()
        {
            return registeredWithContext && !_isRegisterFired;
        }

        /// <summary>
        /// Teardown runs only for views that were registered with the context.
        /// </summary>
        protected override void OnDestroy()
        {
            if (registeredWithContext)
            {
                OnUnRegister();
            }
            base.OnDestroy();
        }

        void Update()
        {
            if (gameStateModel == null)
            {
                return;
            }

            if (!gameStateModel.GameStarted)
            {
                return;
            }

            OnUpdate();
        }

        protected virtual void OnRegister()
        {
            AddListeners();
        }

        protected virtual void OnUnRegister()
        {
            RemoveListeners();
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void AddListeners()
        {
        }

        protected virtual void RemoveListeners()
        {
        }
    }
}
