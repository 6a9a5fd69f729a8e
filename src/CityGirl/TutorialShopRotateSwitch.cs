/*
 * Holds a regular and a tutorial rotate controller plus the tutorial state; Start only runs the
 * base start.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
  public class TutorialShopRotateSwitch : GameView
  {
    public GameObject rotateController;
    public GameObject tutorialRotateController;

    [Inject]
    public TutorialStateModel tutorialStateModel { get; set; }

    // Use this for initialization
    protected override void Start()
    {
      base.Start();
	  }
  }
}
