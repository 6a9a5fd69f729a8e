/*
 * Thin static wrapper that asks Unity to quit the application.
 */
using UnityEngine; 

public static class ApplicationUtils {
	public static void Quit() {
		Application.Quit();
	}
}
