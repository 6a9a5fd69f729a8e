using TabTale.Data;

namespace TabTale
{
	/// <summary>
	/// Typed access to the engine's PlayerPrefs: strings, ints and floats as the engine keeps them,
	/// booleans as the ints 1 and 0, DataElements as their JSON text. Inside the TabTale namespaces
	/// this class hides the engine's, so it also passes the engine's own calls through.
	/// </summary>
	public static class PlayerPrefs
	{
		public static bool GetValue(string key, out string value)
		{
			value = UnityEngine.PlayerPrefs.HasKey(key) ? UnityEngine.PlayerPrefs.GetString(key) : null;
			return value != null;
		}

		public static bool GetValue(string key, out int value)
		{
			bool found = UnityEngine.PlayerPrefs.HasKey(key);
			value = found ? UnityEngine.PlayerPrefs.GetInt(key) : 0;
			return found;
		}

		public static bool GetValue(string key, out float value)
		{
			bool found = UnityEngine.PlayerPrefs.HasKey(key);
			value = found ? UnityEngine.PlayerPrefs.GetFloat(key) : 0f;
			return found;
		}

		/// <summary>
		/// False, with Null, when the key is missing or its text isn't JSON.
		/// </summary>
		public static bool GetValue(string key, out DataElement value)
		{
			value = DataElement.Null;
			string json;
			if (!GetValue(key, out json))
				return false;
			DataElement parsed = DataElement.Parse(json);
			if (parsed == null)
			{
				Logger.LogWarning(LoggerModules.PlayerPrefs, string.Format("value of {0} is not JSON: {1}", key, json));
				return false;
			}
			value = parsed;
			return true;
		}

		public static string GetValue(string key, string defaultValue)
		{
			return UnityEngine.PlayerPrefs.GetString(key, defaultValue);
		}

		public static int GetValue(string key, int defaultValue)
		{
			return UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
		}

		public static bool GetValue(string key, bool defaultValue)
		{
			return UnityEngine.PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
		}

		public static void SetValue(string key, string value)
		{
			UnityEngine.PlayerPrefs.SetString(key, value);
		}

		public static void SetValue(string key, int value)
		{
			UnityEngine.PlayerPrefs.SetInt(key, value);
		}

		public static void SetValue(string key, float value)
		{
			UnityEngine.PlayerPrefs.SetFloat(key, value);
		}

		public static void SetValue(string key, bool value)
		{
			UnityEngine.PlayerPrefs.SetInt(key, value ? 1 : 0);
		}

		public static void SetValue(string key, DataElement value)
		{
			UnityEngine.PlayerPrefs.SetString(key, value.ToString());
		}

		public static string GetString(string key)
		{
			return UnityEngine.PlayerPrefs.GetString(key);
		}

		public static void SetString(string key, string value)
		{
			UnityEngine.PlayerPrefs.SetString(key, value);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			UnityEngine.PlayerPrefs.SetInt(key, value);
		}

		public static bool HasKey(string key)
		{
			return UnityEngine.PlayerPrefs.HasKey(key);
		}

		public static void DeleteKey(string key)
		{
			UnityEngine.PlayerPrefs.DeleteKey(key);
		}

		public static void Save()
		{
			UnityEngine.PlayerPrefs.Save();
		}
	}

	public static class PlayerPrefsKeys
	{
		/// <summary>
		/// The build stamp of the last run (BundleManager writes it, the initializer compares it).
		/// </summary>
		public const string LastSessionVersion = "LastSessionVersion";

		/// <summary>
		/// The client version of the last run (StartCommand).
		/// </summary>
		public const string kPreviousVersion = "PreviousVersion";
	}

	/// <summary>
	/// The player's server id, kept in the "playerId" pref that the connection code also reads.
	/// </summary>
	public static class PlayerId
	{
		private const string Key = "playerId";

		public static string Get(string defaultValue = "0")
		{
			return UnityEngine.PlayerPrefs.GetString(Key, defaultValue);
		}

		public static void Set(string playerId)
		{
			UnityEngine.PlayerPrefs.SetString(Key, playerId);
		}
	}
}
