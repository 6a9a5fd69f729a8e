/*
 * At start, shows exactly one of two avatar setups: the avatar with an NPC while the scene's
 * tutorial is active, and the single avatar otherwise.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
  public class TutorialAvatarsSwitch : GameView
  {
    public GameObject singleAvatar;
    public GameObject avatarAndNpc;

    [Inject]
    public TutorialStateModel tutorialStateModel { get; set; }

    // Use this for initialization
    protected override void Start()
    {
      base.Start();

      singleAvatar.SetActive(!tutorialStateModel.IsTutorialActiveInCurrentScene);
      avatarAndNpc.SetActive(tutorialStateModel.IsTutorialActiveInCurrentScene);
    }
  }
}
