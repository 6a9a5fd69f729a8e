/*
 * Makes sure the object has a CanvasGroup and tweens its alpha with LeanTween, returning the tween
 * so callers can configure it further.
 */
using UnityEngine;

public class UiAlphaTween : MonoBehaviour
{
	private CanvasGroup _canvasGroup;

	void Awake()
	{
		_canvasGroup = GetComponent<CanvasGroup>();
		if (_canvasGroup == null)
		{
			_canvasGroup = gameObject.AddComponent<CanvasGroup>();
		}
	}

	public CanvasGroup CanvasGroup { get { return _canvasGroup; } }

	public LTDescr AnimTo(float toVal, float time)
	{
		// Starts from the live alpha, so a call made mid-fade continues from where the previous
		// fade left off.
		return LeanTween.value(gameObject,UpdateAlpha,_canvasGroup.alpha,toVal,time);	
	}

	public void UpdateAlpha(float val)
	{
		_canvasGroup.alpha = val;
	}
}
