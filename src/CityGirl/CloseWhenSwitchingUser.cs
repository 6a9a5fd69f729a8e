/*
 * Closes the AppModalView on the same GameObject whenever a model-sync relogin starts. The
 * listener is added and removed with the view's own listener lifecycle, so a view that is no
 * longer listening is not closed.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class CloseWhenSwitchingUser : GameView
    {

        [Inject]
        public ModelSyncReloginStartSignal modelSyncStartSignal { get; set; }

        protected override void AddListeners()
        {
            base.AddListeners();
            modelSyncStartSignal.AddListener(OnSwitchUser);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            modelSyncStartSignal.RemoveListener(OnSwitchUser);
        }

        void OnSwitchUser()
        {
            GetComponent<AppModalView>().Close();
            
        }

      
    }
}
