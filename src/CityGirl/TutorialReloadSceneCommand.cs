/*
 * Tutorial step that asks the scene manager to switch to its current scene again. It finishes the
 * step right after that call, without listening for a scene-loaded signal.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TutorialReloadSceneCommand : TutorialStepCommand
    {
        [Inject]
        public TabTale.SceneManager.ISceneManager sceneManager { get; set; }

        public TutorialReloadSceneCommand()
        {
        }

        public override void DoExecute()
        {
            base.DoExecute();
            sceneManager.SwitchScene(sceneManager.CurrentScene);
            ExecuteFinalStep();
        }
    }
}
