/*
 * Draws a spotlight by setting normalized screen-space _Center and _Radius values on a UI image's
 * material. ShowSpotLight projects a world-space box to the screen, stores a pixel rect for click
 * testing and a normalized center and radius, then sets the radius at once or tweens it in. Update
 * raises buttonClickEvent when the mouse goes down inside that rect, and animationCompleteEvent
 * fires when the tweened show ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpotLightController : MonoBehaviour
{

  public GameObject _spotLight;

  private Image _spotLightImage;
  private Material _material;
  private Vector2 _center;
  private Vector2 _radius;

  /// <summary>
  /// Both events start with an empty handler, so raising them never hits a null delegate.
  /// </summary>
  public event Action buttonClickEvent = () => {};

  /// <summary>
  /// Holds screen-space pixel values written by UpdateNormalizedCenterWithscreenSpace.
  /// </summary>
  private Vector3 _spotWorldCenter;
  private Vector3 _spotWorldSize;
  readonly float SQRT2 = Mathf.Sqrt(2);

  private Vector2 _orgNormalizedRadius;
  private Vector2 _orgNormalizedCenter;
  public event Action animationCompleteEvent = () => { };

  public Vector2 GetCenter()
  {
    return _center;
  }

  public Vector2 GetRadius()
  {
    return _radius;
  }

  private void Awake()
  {
    _spotLightImage = _spotLight.GetComponent<Image>();
    _material = _spotLightImage.material;
  }

  void OnDestroy()
  {
    LeanTween.cancel(gameObject);
  }

  // Update is called once per frame
  void Update () 
  {
		if (Input.GetMouseButtonDown(0))
    {
      var spotLightScreenSpaceRect = new Rect(
          _spotWorldCenter.x - _spotWorldSize.x / 2,
          _spotWorldCenter.y - _spotWorldSize.y / 2,
          _spotWorldSize.x, 
          _spotWorldSize.y);

      if (spotLightScreenSpaceRect.Contains(Input.mousePosition))
      {
        buttonClickEvent();
      }
    }
  }

  public void Enable()
  {
    _spotLightImage.enabled = true;
  }

  public void Disable()
  {
    _spotLightImage.enabled = false;
  }

  public void SetCenter(Vector2 center)
  {
    _center = center;
    _material.SetVector("_Center", new Vector4(center.x, center.y, 0, 0));

    // The image is disabled and re-enabled after each material change and ends enabled, so
    // SetCenter and SetRadius also show the spotlight.
    _spotLightImage.enabled = false;
    _spotLightImage.enabled = true;
  }

  public void SetRadius(float radius)
  {
    _radius = new Vector2(radius, radius);
    _material.SetVector("_Radius", new Vector4(radius, radius, 0, 0));

    _spotLightImage.enabled = false;
    _spotLightImage.enabled = true;
  }

  public void SetRadius(Vector2 radius)
  {
    _radius = radius;
    _material.SetVector("_Radius", new Vector4(radius.x, radius.y, 0, 0));

    _spotLightImage.enabled = false;
    _spotLightImage.enabled = true;
  }

  public void UpdateNormalizedCenterAndRadius(Vector3 center, Vector3 size)
  {
    // The size is added whole, not halved, so the corner lies one full size away from the center.
    var corner = center + size;
    var screenSpaceCenter = Camera.main.WorldToScreenPoint(center);
    var screenSpaceCorner = Camera.main.WorldToScreenPoint(corner);
    UpdateNormalizedCenterWithscreenSpace(screenSpaceCenter, screenSpaceCorner);
  }

  private void UpdateNormalizedCenterWithscreenSpace(Vector3 screenSpaceCenter, Vector3 screenSpaceCorner)
  {
    _spotWorldCenter = screenSpaceCenter;
    _spotWorldSize = ToVector2(screenSpaceCorner - screenSpaceCenter);

    var oneOverScreenWidthAndHeight = new Vector2(1f / Screen.width, 1f / Screen.height);
    
    _orgNormalizedCenter = ComponentMultiply(ToVector2(_spotWorldCenter), oneOverScreenWidthAndHeight);
    // The radius is half the center-to-corner offset divided by the screen size per axis; for
    // example, a corner 200 px right of center on a 1000 px wide screen gives an x radius of 0.1.
    _orgNormalizedRadius = ComponentMultiply(ToVector2(screenSpaceCorner - _spotWorldCenter) * 0.5f, oneOverScreenWidthAndHeight);
  }

  public void ShowSpotLight(Vector3 center, Vector3 size, bool animated = true, float animationTime = 1f)
  {
    UpdateNormalizedCenterAndRadius(center, size);
    
    SetCenter(_orgNormalizedCenter);

    if (animated)
    {
      Enable();

      // Adds 1 down to 0 onto the radius over animationTime, shrinking from a wide circle to the
      // box's radius, then raises animationCompleteEvent.
      LeanTween.value(gameObject, UpdateRadius, 1, 0, animationTime).setOnComplete(OnSpotlightAnimationComplete);
    }
    else
    {
      SetRadius(_orgNormalizedRadius);
      Enable();
    }
  }

  private void UpdateRadius(float value, object obj)
  {
    SetRadius(_orgNormalizedRadius + new Vector2(value, value));
  }

  private void OnSpotlightAnimationComplete()
  {
    animationCompleteEvent();
  }

  public void HideSpotLight()
  {
    var orgRadius = GetRadius();

    // Grows the current radius by 0 up to √2 over one second; the image stays enabled and no event
    // is raised.
    LeanTween.value(gameObject, (value, obj) =>
    {
      SetRadius(orgRadius + new Vector2(value, value));
    }, 0, SQRT2, 1f);
  }

  private static Vector2 ToVector2(Vector3 vector)
  {
    return new Vector2(vector.x, vector.y);
  }

  private static Vector2 ComponentMultiply(Vector2 lhs, Vector2 rhs)
  {
    return new Vector2(lhs.x * rhs.x, lhs.y * rhs.y);
  }
}
