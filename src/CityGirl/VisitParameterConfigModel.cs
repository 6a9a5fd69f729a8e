/*
 * Reads typed parameters from the loaded visit parameter configs by id. When the id is missing or
 * stored under a different type tag, it logs a warning and returns a caller-supplied default.
 * GetRewardId maps the pending-visit flag to one of two string parameters holding reward ids.
 */
using TabTale;
using System.Linq;

namespace TabTale.CityGirl
{
    public class VisitParameterConfigModel : ConfigModel<VisitParameterConfigData>
    {
        public string GetRewardId( bool isPendingVisit )
        {
            if( isPendingVisit)
            {
                // A pending visit takes the visited player's reward id, and any other visit takes
                // the visiting player's. A missing key yields an empty string.
                return GetString("VisitedPlayerReward");
            }

            return GetString("VisitingPlayerReward");
        }

        public string GetString(string id, string defaultValue="")
        {
            // Only the first config with a matching id is used, so later duplicates are ignored.
            var config = _configs.FirstOrDefault(config2 => config2.id == id);
            if (config == null)
            {
                Logger.LogWarning(_loggerModule, "GetString: id=\"" + id + "\" not found. Returning default value.");
                return defaultValue;
            }

            // The type tag must equal "string" exactly, with case included.
            if (config.type != "string")
            {
                Logger.LogWarning(_loggerModule, "GetString: called for id=\"" + id + "\" that stored as type=" + config.type + ". Returning default value.");
                return defaultValue;
            }

            return config.value;
		}

		public int GetInt(string id, int defaultValue=0)
		{
            var config = _configs.FirstOrDefault(config2 => config2.id == id);
			if (config == null)
			{
				Logger.LogWarning(_loggerModule, "GetInt: id=\"" + id + "\" not found. Returning default value.");
				return defaultValue;
			}

			if (config.type != "int")
			{
				Logger.LogWarning(_loggerModule, "GetInt: called for id=\"" + id + "\" that stored as type=" + config.type + ". Returning default value.");
				return defaultValue;
			}

            int value = defaultValue;
            // A config typed "int" whose value fails to parse, such as "12a", returns defaultValue
            // silently, unlike the logged checks above.
            if(int.TryParse(config.value, out value) == false)
            {
                return defaultValue;
            }

            return value;
		}

		public bool GetBool(string id, bool defaultValue=false)
		{
			var config = _configs.FirstOrDefault(config2 => config2.id == id);
			if (config == null)
			{
				Logger.LogWarning(_loggerModule, "GetBool: id=\"" + id + "\" not found. Returning default value.");
				return defaultValue;
			}

			if (config.type != "bool")
			{
				Logger.LogWarning(_loggerModule, "GetBool: called for id=\"" + id + "\" that stored as type=" + config.type + ". Returning default value.");
				return defaultValue;
			}

            bool value = defaultValue;
            // bool.TryParse accepts "true" or "false" regardless of case. Values like "1" or "yes"
            // fall back to defaultValue without a warning.
            if(bool.TryParse(config.value, out value) == false)
            {
                return defaultValue;
            }

            return value;
        }        
    }
}
