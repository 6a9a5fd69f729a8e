/*
 * At start, makes the conversation avatars visible. During a Visit or CreateParty tutorial, it
 * also moves them to a set x position and centers the main camera horizontally on the
 * CenterPoint-tagged object.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
  public class TutorialHomeRefs : GameView
  {
    public InnerPopUpOpenClose closetOpenClose;
    public GameObject conversationAvatars;
    public GameObject tooltip;

    [Inject]
    public TutorialStateModel tutorialStateModel { get; set; }

    public float visitConversationXPos = 0.6f;


    protected override void Start()
    {
      base.Start();

      conversationAvatars.SetActive(true);
      if (tutorialStateModel.IsTutorialTypeActiveInCurrentScene("Visit") || tutorialStateModel.IsTutorialTypeActiveInCurrentScene("CreateParty"))
      {
        var position = conversationAvatars.transform.position;
        position.x = visitConversationXPos;
        conversationAvatars.transform.position = position;

        // Any exception, such as a missing main camera or no CenterPoint object, is swallowed, so
        // the camera simply stays where it was.
        try
        {
          var cameraPos = Camera.main.transform.position;
          cameraPos.x = GameObject.FindGameObjectWithTag("CenterPoint").transform.position.x;
          Camera.main.transform.position = cameraPos;
        }
        catch (System.Exception)
        {
          
        }
      }
    }
  }
}
