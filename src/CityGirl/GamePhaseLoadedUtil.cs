using System;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Reports the steps of loading the game (login, download, first scene) with the seconds since
	/// the loading of this kind ("NewPlayer", "NewSession", "RestartSession") began. Reporting stops
	/// once the first scene has started (isInLoadingPhase false) until a new kind of loading begins.
	/// </summary>
	public static class GamePhaseLoadedUtil
	{
		public static bool isInLoadingPhase = true;

		private static string s_phaseType = string.Empty;
		private static DateTime s_phaseStart = DateTime.UtcNow;

		public static void SetPhaseType(string phaseType)
		{
			s_phaseType = phaseType;
			s_phaseStart = DateTime.UtcNow;
			isInLoadingPhase = true;
		}

		public static void DispatchPhaseEvent(string eventName)
		{
			if (!isInLoadingPhase)
				return;

			double seconds = (DateTime.UtcNow - s_phaseStart).TotalSeconds;
			Logger.Log(LoggerModules.ModelSyncService, "{0} {1} after {2:0.00} s", s_phaseType, eventName, seconds);
		}
	}
}
