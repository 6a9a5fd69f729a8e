/*
 * Moves the LocalAvatarZone onto this object. ZoomIn saves the zone's position and scale and
 * starts a per-frame SmoothDamp in Update. Under a perspective main camera, Update also grows the
 * scale toward toPerspectiveScale. ZoomOut stops that movement and tweens position and scale back
 * over 0.5 s.
 */
using UnityEngine;
using TabTale.CityGirl.AvatarSystem;

namespace TabTale.CityGirl
{
public class ZoomAvatarToPosition : MonoBehaviour
{
	private Vector3 _orgPosition;
	private Vector3 _orgScale;
	public Vector3 toPerspectiveScale = new Vector3(1.55f,1.55f,1.55f);
	public Vector3 toOrthoGraphicScale = new Vector3(2f,2f,2f);
	private LocalAvatarZone _localAvatarZone;
	private Vector3 velocity;
	private Vector3 velocity2;
	private bool _isZoomIn = false;

	void Awake()
	{
		// The zone is looked up again in Start and OnEnable too, so a zone that appears later or
		// after re-enabling is picked up.
		_localAvatarZone = FindObjectOfType<LocalAvatarZone>();
	}

	void Start ()
	{
		_localAvatarZone = FindObjectOfType<LocalAvatarZone>();
	}
	
	void OnEnable ()
	{
		_localAvatarZone = FindObjectOfType<LocalAvatarZone>();
	}

	public void ZoomOut()
	{
		if(_localAvatarZone!=null)
		{
			_isZoomIn = false;
			LeanTween.cancel(_localAvatarZone.gameObject);
			LeanTween.move(_localAvatarZone.gameObject,_orgPosition,0.5f).setEase(LeanTweenType.easeInOutSine);
			LeanTween.scale(_localAvatarZone.gameObject,_orgScale,0.5f).setEase(LeanTweenType.easeInOutSine);
		}
	}


	void Update () 
	{
		if(_isZoomIn)
		{
			if(_localAvatarZone == null)
				return;

			var targetPosition = transform.position;
			try
			{
                // A 10 s smooth time with a 5 units/s speed cap gives a slow approach; velocity
                // carries SmoothDamp's state between frames.
                _localAvatarZone.transform.position = Vector3.SmoothDamp(_localAvatarZone.transform.position, targetPosition,ref velocity,10f,5f);
				
                if(Camera.main.orthographic == false)
				{
                    _localAvatarZone.transform.localScale = Vector3.SmoothDamp(_localAvatarZone.transform.localScale, toPerspectiveScale, ref velocity2, 10f, 5f);
				}
			}
			catch (System.Exception e)
			{
				Logger.LogWarning("ZoomAvatarToPosition","exception in Update: "+e.ToString());
			}
		}
	}

	public void ZoomIn()
	{
		if(_localAvatarZone!=null)
		{
			// Cancelling first stops a running ZoomOut tween from fighting the Update movement.
			LeanTween.cancel(_localAvatarZone.gameObject);
			_orgPosition = _localAvatarZone.transform.position;
			_orgScale = _localAvatarZone.gameObject.transform.localScale;
			_isZoomIn = true;
		}
	}
}
}
