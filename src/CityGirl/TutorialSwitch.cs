/*
 * At start, activates either the regular scene controller or the tutorial controller, depending on
 * whether the scene's tutorial is active; Switch can be called later to flip them.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
  public class TutorialSwitch : GameView
  {
    public GameObject sceneController;
    public GameObject sceneTutorialController;

    [Inject]
    public TutorialStateModel tutorialStateModel { get; set; }

    // Use this for initialization
    protected override void Start()
    {
      base.Start();

      Switch(tutorialStateModel.IsTutorialActiveInCurrentScene);
    }

    public void Switch(bool tutorialModeActive)
    {
      // Either object may be unassigned, and a null one is skipped.
      if (sceneController != null)
      {
        sceneController.SetActive(!tutorialModeActive);
      }

      if (sceneTutorialController != null)
      {
        sceneTutorialController.SetActive(tutorialModeActive);
      }
    }
	}
}
