/*
 * Shows the shadow object only while the scroll content's anchored y position is above 1,
 * rechecking on every scroll change. The shadow starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class shadowListenToScroll  : MonoBehaviour 
{
	private ScrollRect _scrollRect;
	public GameObject shadow;
	// Use this for initialization
	void Start () 
	{
		_scrollRect = GetComponent<ScrollRect>();
		_scrollRect.onValueChanged.AddListener(OnvalueChanged);
		shadow.SetActive(false);
	}

	private void OnvalueChanged(Vector2 v)
	{
		float curPos = _scrollRect.content.anchoredPosition.y;
		if (curPos > 1f)
		{
			shadow.SetActive (true);
		}
		else
		{
			shadow.SetActive (false);
		}
	}
}
