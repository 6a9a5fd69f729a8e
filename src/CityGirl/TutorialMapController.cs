/*
 * Guides a mandatory tutorial on the map by indexing building views by id, spotlighting a selected
 * building and placing a hand over it. An event blocker mask stays on until the tutorial finishes,
 * and clicks inside the spotlight become that building's OnClick. While a zoom runs, the hand is
 * hidden and the spotlight is redrawn on each zoom step using the latest camera-boundary y offset.
 * The hand returns when the spotlight's show animation completes.
 */
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl
{
  public class TutorialMapController : GameView
  {
    public GameObject eventBlockerMask;
    public TutorialHand hand;

    System.Collections.Generic.Dictionary<string, MapStructureView> _buildingsDict;
    SpotLightController _spotLightController;

    string _selectedBuildingId;
    Vector3 _center;
    Vector3 _size;
    /// <summary>
    /// True from zoom start until the spotlight animation ends; spotlight clicks are ignored during
    /// that time.
    /// </summary>
    bool _isAnimating;

    /// <summary>
    /// Holds the last correction reported by the camera-boundary signal; only its y component is
    /// used.
    /// </summary>
    Vector2 offset;

    [Inject]
    public ZoomChangedSignal zoomChangedSignal { get; set; }

    [Inject]
    public ZoomStartedSignal zoomStartedSignal { get; set; }
    
    [Inject]
    public TutorialStateModel tutorialStateModel { get; set; }

    [Inject]
    public TutorialFinishedSignal tutorialFinishedSignal { get; set; }

    [Inject]
    public CameraFixToBoundariesSignal cameraFixToBoundariesSignal { get; set; }

    protected override void Start()
    {
      // ToDictionary throws if two building views share an id.
      if (tutorialStateModel != null && tutorialStateModel.IsTutorialMandatory)
      {
        _buildingsDict = FindObjectsOfType<MapStructureView>().ToDictionary(item => item.id, item => item);
        _spotLightController = FindObjectOfType<SpotLightController>();
        _spotLightController.buttonClickEvent += HandlebuttonClickEvent;
        _spotLightController.animationCompleteEvent += HandleanimationCompleteEvent;

        ToggleEventBlockerMask(true);

        _isAnimating = false;
      }

      base.Start();
    }

    protected override void AddListeners()
    {
      base.AddListeners();

      if (tutorialStateModel.IsTutorialMandatory)
      {
        zoomChangedSignal.AddListener(OnZoomChanged);
        zoomStartedSignal.AddListener(OnZoomStarted);
      }
      tutorialFinishedSignal.AddListener(OnTutorialFinished);
      cameraFixToBoundariesSignal.AddListener(OnCameraPosFixed);
    }

    protected override void RemoveListeners()
    {
      base.RemoveListeners();
      if (_spotLightController != null)
      {
        _spotLightController.buttonClickEvent -= HandlebuttonClickEvent;
        _spotLightController.animationCompleteEvent -= HandleanimationCompleteEvent;
      }
      zoomChangedSignal.RemoveListener(OnZoomChanged);
      zoomStartedSignal.RemoveListener(OnZoomStarted);
      tutorialFinishedSignal.RemoveListener(OnTutorialFinished);
      cameraFixToBoundariesSignal.RemoveListener(OnCameraPosFixed);
    }

    void OnCameraPosFixed(Vector2 fixAmount)
    {
      offset = fixAmount;
    }

    void OnZoomStarted()
    {
      hand.Hide();
      _isAnimating = true;
    }

    void OnZoomChanged(float zoomRatio)
    {
      // Reuses the stored center instead of recomputing it from the collider, and redraws the
      // spotlight without animation.
      var centerWithOffset = _center;

      centerWithOffset.y = centerWithOffset.y + offset.y;

      _spotLightController.ShowSpotLight(centerWithOffset, _size, false);
    }

    void HandleanimationCompleteEvent()
    {
      hand.Show();
      _isAnimating = false;
    }

    /// <summary>
    /// Requires ShowSpotlightOnBuilding to have set a building id first; an unknown id throws
    /// KeyNotFoundException.
    /// </summary>
    private void HandlebuttonClickEvent()
    {
      if (_isAnimating)
      {
        return;
      }

      var focusedBuilding = _buildingsDict[_selectedBuildingId];

      var pointerClickSound = focusedBuilding.GetComponent<PointerClickSound>();
      if (pointerClickSound)
      {
        pointerClickSound.Play();
      }
      focusedBuilding.OnClick();
    }

    private void UpdateSelectedBuildingCenterAndSize()
    {
      var focusedBuilding = _buildingsDict[_selectedBuildingId];
      var collider = focusedBuilding.GetComponent<PolygonCollider2D>();
      _center = collider.bounds.center;
      _size = collider.bounds.size;
    }

    public void ShowSpotlightOnBuilding(string selected)
    {
      ToggleEventBlockerMask(true);

      _selectedBuildingId = selected;

      UpdateSelectedBuildingCenterAndSize();

      // Sets a wide radius first; ShowSpotLight then animates the radius down to the building's
      // size.
      _spotLightController.SetRadius(Vector2.one * 2);
      _spotLightController.ShowSpotLight(_center, _size);

      PositionHand(_center);
    }

    public void ToggleEventBlockerMask(bool toggle)
    {
      eventBlockerMask.SetActive(toggle);
    }

    public void ShowHandOnBuilding(string buildingId)
    {
      var focusedBuilding = _buildingsDict[buildingId];
      var collider = focusedBuilding.GetComponent<PolygonCollider2D>();

      hand.Show();
      PositionHand(collider.bounds.center);
    }

    /// <summary>
    /// Converts the world point into the UIRoot rect's local space, then shifts the hand 100 units
    /// right and 150 units down, so it sits below and to the right of the target.
    /// </summary>
    void PositionHand(Vector3 position)
    {
      const float xOffset = 100;
      const float yOffset = -150;

      hand.transform.localPosition = Camera.main.WorldToTransformRectPos(position, FindObjectOfType<UIRoot>().GetComponent<RectTransform>());
      hand.transform.localPosition = hand.transform.localPosition + new Vector3(xOffset, yOffset);
    }

    void HideSpotlight()
    {
      _spotLightController.HideSpotLight();
    }

    /// <summary>
    /// Turns the blocker off and unsubscribes every listener, so later zoom or click events no
    /// longer drive the tutorial.
    /// </summary>
    void OnTutorialFinished(string id)
    {
      ToggleEventBlockerMask(false);
      RemoveListeners();
    }
  }
}
