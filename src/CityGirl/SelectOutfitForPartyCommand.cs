/*
 * Closes the phone every time. While a tutorial is active in the current scene it stops there;
 * otherwise it opens the closet so the player can pick a party outfit.
 */
using TabTale;

namespace TabTale.CityGirl
{
    public class SelectOutfitForPartyCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public PhoneCloseSignal closePhoneSignal { get; set; }

        [Inject]
        public OpenClosetSignal openClosetSignal { get; set; }

        [Inject]
        public TabTale.SceneManager.ISceneManager sceneManager { get; set; }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        public override void Execute()
        {
            closePhoneSignal.Dispatch();

            // The phone is closed before this check, so it closes even when the tutorial keeps the
            // closet from opening.
            if (tutorialStateModel.IsTutorialActiveInCurrentScene)
            {
                return;
            }

            openClosetSignal.Dispatch();
            TabTale.Logger.Log(1, "SelectOutfitForPartyCommand openClosetSignal", "SelectOutfitForPartyCommand");
        }
    }
}
