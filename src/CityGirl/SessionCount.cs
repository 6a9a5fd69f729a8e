/*
 * Counts sessions in Unity PlayerPrefs under one key. Reads default to 0, each increase writes the
 * stored count plus one, and reset writes 0.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
	public static class SessionCount 
	{
		public const string SessionCountKey = "SessionCountKey";

		public static void IncreaseSessionCount()
		{
			int sessionCount = GetSessionCount ();
			PlayerPrefs.SetInt (SessionCountKey, sessionCount + 1);
		}


		public static int GetSessionCount()
		{
			return PlayerPrefs.GetInt (SessionCountKey, 0);
		}


		public static void ResetSessionCount()
		{
			PlayerPrefs.SetInt (SessionCountKey, 0);
		}
	}
}
