/*
 * Shows tutorial tooltip text through an animator, tracking whether the tooltip is open to choose
 * the trigger, and deactivates itself at start when no tutorial runs in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
  public class TutorialTooltipView : GameView
  {
    public Text _content;

    private Animator _anim;
    private bool _isOpen;

    [Inject]
    public SfxChannel sfxChannel { get; set; }

    [Inject]
    public GlobalSounds globalSounds { get; set; }

    [Inject]
    public TutorialStateModel tutorialStateModel { get; set; }

    /// <summary>
    /// Does not call base.Awake; the animator comes from this object or its first child that has
    /// one.
    /// </summary>
    protected override void Awake()
    {
      _anim = GetComponentInChildren<Animator>();
    }

    protected override void Start()
    {
      base.Start();

      if (!tutorialStateModel.IsTutorialActiveInCurrentScene)
      {
        gameObject.SetActive(false);
      }
    }

    public void Show(string text)
    {
      var prevText = _content.text;
      _content.text = text;
      sfxChannel.Play(globalSounds.entryrSound);
      
      // Opening fires Open; when already open, CloseOpen plays only if the text changed, so
      // re-showing the same text just replays the sound.
      if (!_isOpen)
      {
        _anim.SetTrigger("Open");
      }
      else if (prevText != _content.text)
      {
        _anim.SetTrigger("CloseOpen");
      }

      _isOpen = true;
    }

    public void Hide()
    {
      if (_isOpen)
      {
        _anim.SetTrigger("Close");
      }
      _isOpen = false;
    }
  }
}
