/*
 * Sets a tooltip's message text and can destroy the parent object, which removes the whole tooltip
 * with it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolTipView : MonoBehaviour
{
    public Text messageText;

	public void SetText(string text)
	{
		messageText.text = text;
	}

    public void DestoryMe()
    {
        Destroy(transform.parent.gameObject);
    }
}
