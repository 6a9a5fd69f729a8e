/*
 * Captures a screen region into a new texture once the frame has rendered, then passes it to each
 * subscriber of the screenshot event. Go truncates the float bounds and starts the coroutine.
 */
using System;
using UnityEngine;
using System.Collections;

public class TakeScreenShot : MonoBehaviour {

	/// <summary>
	/// The empty lambda means invoking the event with no subscribers does not throw.
	/// </summary>
	private Action<Texture2D> screenShotTaken = t => { };

	public event Action<Texture2D> ScreenShotTakenEvent {
		add { screenShotTaken += value; }
		remove { screenShotTaken -= value; }
	}
	public void Go(float x, float y, float width, float height) {
		StartCoroutine(TakeScreenShotCoro((int) x, (int) y, (int) width, (int) height));
	}

	private IEnumerator TakeScreenShotCoro(int x, int y, int width, int height) {
		// Waiting for the end of the frame lets ReadPixels read a fully rendered frame.
		yield return new WaitForEndOfFrame();
		x = Math.Max(x, 0);
		y = Math.Max(y, 0);

		// A zero or negative size falls back to the full screen dimension.
		var ssWidth = width <= 0 ? Screen.width : width;
		var ssHeight = height <= 0 ? Screen.height : height;
		Texture2D tex = new Texture2D(ssWidth, ssHeight, TextureFormat.ARGB32, false);
		tex.ReadPixels(new Rect(x, y, ssWidth, ssHeight), 0, 0);
		tex.Apply();
		screenShotTaken(tex);
	}

	private void Update () {}
}
