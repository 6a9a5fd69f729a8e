/*
 * Sets its GameObject inactive when a tutorial is active in the current scene, checked once at
 * registration.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class DisableOnTutorial : GameView
    {
        [Inject] public TutorialStateModel tutorialStateModel { get; set; }

        protected override void OnRegister()
        {
            base.OnRegister();
            gameObject.SetActive(!tutorialStateModel.IsTutorialActiveInCurrentScene);
        }
    }
}
