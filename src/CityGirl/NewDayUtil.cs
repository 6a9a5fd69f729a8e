/*
 * Keeps a day-start string in PlayerPrefs under one key and asks the server time service whether a
 * new day has begun since it. SetCurrentDay records today's start. Until a value is stored,
 * IsNewDay() returns false, and ResetNewDay returns to that state.
 */
namespace TabTale.CityGirl {
	using UnityEngine;
	using PlayerPrefs = TabTale.PlayerPrefs;

	public class NewDayUtil {
		const string newDayStartKey = "lastStoredDayStart";

		public NewDayUtil() {
		}

		public static bool IsNewDay() {
			ServerTimeService tService = GameApplication.Instance.ModuleContainer.Get<GameDbInitializer>().ServerTime;
			string storedDayStart = PlayerPrefs.GetValue(newDayStartKey, string.Empty);
			// An empty value means no day has been recorded yet, so it never counts as a new day.
			if(storedDayStart.IsNullOrEmpty()) {
				return false;
			}
			return tService.IsNewDay(storedDayStart, 6);
		}

		public static bool IsNewDay(string date, bool isConsecutive = false) {
			ServerTimeService tService = GameApplication.Instance.ModuleContainer.Get<GameDbInitializer>().ServerTime;
			if(date.IsNullOrEmpty())
				return false;
			// In consecutive mode both checks must pass, and && skips the consecutive check when
			// the new-day check fails.
			return isConsecutive == false ? tService.IsNewDay( date, 6 )
				                          : tService.IsNewDay(date, 6) && tService.IsNewDayConsecutive(date, 6);
		}

		public static void SetCurrentDay() {
			ServerTimeService tService = GameApplication.Instance.ModuleContainer.Get<GameDbInitializer>().ServerTime;
			string todayStart = tService.GetTodayStart();
			PlayerPrefs.SetString(newDayStartKey, todayStart);
		}

		public static void ResetNewDay() {
			PlayerPrefs.SetString(newDayStartKey, string.Empty);
		}

		public static void DebugBackToYesterDay() {
			ServerTimeService tService = GameApplication.Instance.ModuleContainer.Get<GameDbInitializer>().ServerTime;
			PlayerPrefs.SetString(newDayStartKey, tService.GetYesterdayStart());
		}
	}
}
