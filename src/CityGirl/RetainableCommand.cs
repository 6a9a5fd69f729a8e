/*
 * Base class for commands that stay alive after Execute. Retain subscribes Release to the
 * relogin-start signal and calls AddListeners. Release removes that subscription and calls
 * RemoveListeners, so a relogin releases any retained command of this kind. Subclasses override
 * the two hooks to attach and detach their own signals.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
    public class RetainableCommand : Command
    {
        public RetainableCommand()
        { }

        [Inject]
        public ModelSyncReloginStartSignal modelSyncReloginStartSignal { get; set; }

		public override void Execute()
        {

		}

        public override void Retain()
        {
            base.Retain();

            modelSyncReloginStartSignal.AddListener(Release);
            AddListeners();
        }

        public override void Release()
        {
            base.Release();
            modelSyncReloginStartSignal.RemoveListener(Release);
            RemoveListeners();
        }

        protected virtual void AddListeners() {}
        protected virtual void RemoveListeners() {}
	}
}
