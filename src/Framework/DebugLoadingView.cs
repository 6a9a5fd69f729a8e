using UnityEngine;

namespace TabTale
{
	/// <summary>
	/// The loading state, as the boot screen would show it: each static call writes one line to
	/// the log under the "Loading" module. An instance is the debug overlay with its log panel.
	/// </summary>
	public class DebugLoadingView : MonoBehaviour
	{
		public GameObject logPanel;

		private static readonly int s_module = Logger.RegisterModule("Loading", Logger.Info);

		public static void SetText(string text)
		{
			Logger.Write(s_module, Logger.Info, text);
		}

		/// <summary>
		/// The colour is the screen's; the log carries the text only.
		/// </summary>
		public static void SetText(string text, Color color)
		{
			Logger.Write(s_module, Logger.Info, text);
		}

		public static void SetExtraLoadingInfo(string text)
		{
			Logger.Write(s_module, Logger.Info, "(" + text + ")");
		}

		public static void SetWarning(string text)
		{
			Logger.Write(s_module, Logger.Warning, text);
		}

		public static void SetError(string text)
		{
			Logger.Write(s_module, Logger.Error, text);
		}

		public void ToggleLogPanel()
		{
			if (logPanel != null)
				logPanel.SetActive(!logPanel.activeSelf);
		}
	}
}
