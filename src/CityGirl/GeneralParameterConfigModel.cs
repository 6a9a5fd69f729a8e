/*
 * Every getter goes through Find, which takes the first loaded entry whose id matches and rejects
 * it when its stored type tag differs from the tag the getter asks for; the getter then parses the
 * string value or returns its default.
 */
using System.Globalization;
using System.Linq;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Typed lookups over the general settings. A missing or mistyped entry, or a value that does
	/// not parse, yields the caller's default. Numbers are read culture-independently.
	/// </summary>
	public class GeneralParameterConfigModel : ConfigModel<GeneralParameterConfigData>
	{
		private GeneralParameterConfigData Find(string id, string type, string caller)
		{
			// Only the first match counts, so a later entry with the same id is never read.
			GeneralParameterConfigData config = _configs.FirstOrDefault(item => item.id == id);
			if (config == null)
			{
				Logger.LogWarning(_loggerModule, caller + ": id=\"" + id + "\" not found. Returning default value.");
				return null;
			}

			// The tag comparison is exact and case-sensitive, so an entry tagged "Int" fails
			// GetInt.
			if (config.type != type)
			{
				Logger.LogWarning(_loggerModule, caller + ": called for id=\"" + id + "\" that stored as type=" + config.type + ". Returning default value.");
				return null;
			}

			return config;
		}

		public string GetString(string id, string defaultValue = "")
		{
			GeneralParameterConfigData config = Find(id, "string", "GetString");
			return config == null ? defaultValue : config.value;
		}

		public int GetInt(string id, int defaultValue = 0)
		{
			GeneralParameterConfigData config = Find(id, "int", "GetInt");
			int value;
			// "42" gives 42, but "4.2", an empty string or a number beyond the int range fails to
			// parse and returns the default.
			if (config == null || !int.TryParse(config.value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				return defaultValue;
			return value;
		}

		public bool GetBool(string id, bool defaultValue = false)
		{
			GeneralParameterConfigData config = Find(id, "bool", "GetBool");
			bool value;
			// bool.TryParse accepts "true" or "false" in any letter case; "1" or "yes" give the
			// default.
			if (config == null || !bool.TryParse(config.value, out value))
				return defaultValue;
			return value;
		}

		public float GetFloat(string id, float defaultValue = 0f)
		{
			GeneralParameterConfigData config = Find(id, "float", "GetFloat");
			float value;
			// With the invariant culture, "1.5" reads as 1.5 on every device, while "1,5" fails
			// and gives the default.
			if (config == null || !float.TryParse(config.value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				return defaultValue;
			return value;
		}
	}
}
