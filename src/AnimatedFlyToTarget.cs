using System;
using UnityEngine;

/// <summary>
/// Use this script to animate coins drop on map on LevelCompletedPanel.
/// </summary>
public class AnimatedFlyToTarget : MonoBehaviour
{
	public float animTime = 3f;

	public AnimationCurve xCurve;
	public AnimationCurve yCurve;
	public AnimationCurve scaleCurve;

	/// <summary>
	/// Starts as an empty delegate, so invoking it needs no null check.
	/// </summary>
	private Action _callback = () => { };

	public event Action AnimationCompleteEvent
	{
		add { _callback += value; }
		remove { _callback -= value; }
	}

	/// <summary>
	/// Flies an object to target, GameObject is instantiated
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="target">Target.</param>
	/// <param name="destroyOnReachTarget">If set to <c>true</c> destroy on reach target. If not, the instantiated object is kept after animation. </param>
	public GameObject FlyObjectToTarget(Transform source, Transform target, bool destroyOnReachTarget = true)
	{
		// Clones the source; the original is left in place.
		GameObject go = Instantiate(source.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
		RectTransform rt = GetComponentInParent<Canvas>().transform as RectTransform;

		go.transform.position = source.position;
		// worldPositionStays keeps the clone on screen where the source was while it moves under
		// the canvas.
		go.transform.SetParent(rt, true);
		go.transform.localScale = source.localScale;

        // The target is converted into canvas-local space because the moves below tween local
        // coordinates.
        Vector3 targetPos = go.transform.parent.InverseTransformPoint(target.position);
        Vector3 targetScale = target.localScale;

        targetPos.z = 0;
        
        // Stops any tweens inherited on the new object before new ones are added.
        LeanTween.cancel(go);

		// Separate X and Y tweens let each axis follow its own curve, which gives an arc.
		LeanTween.moveLocalX(go, targetPos.x, animTime).setEase(xCurve);
        LeanTween.moveLocalY(go, targetPos.y, animTime).setEase(yCurve);

        // Completion is hooked to the scale tween; all three tweens share animTime.
        LeanTween.scale(go, targetScale, animTime)
			.setEase(scaleCurve)
			.setDestroyOnComplete(destroyOnReachTarget)
			.setOnComplete(OnCompleteAnimation);

		return go;
	}

	private void OnCompleteAnimation()
	{
		_callback();
	}
}
