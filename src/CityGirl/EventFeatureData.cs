/*
 * Holds one event feature as saved per player: its id and whether it is locked, plus a link to its
 * config that decides its type. EventFeatureStateModel re-attaches that link with SetConfig after
 * loading. The static helpers build resource paths from an id and a type name, and the instance
 * GetThumbPath does the same using the linked config.
 */
namespace TabTale.CityGirl
{
    [System.Serializable]
    public class EventFeatureData
    {
        // state
        public string id = string.Empty;
        public bool locked;

        // conf        
        EventFeatureConfigData config;

        public EventFeatureData()
        {

        }

        /// <summary>
        /// Features built from a config start locked; a null config leaves the id empty.
        /// </summary>
        public EventFeatureData(EventFeatureConfigData conf)
        {
            if (conf != null)
            {
                id = conf.id;
            }

            config = conf; // reference config object to avoid queries of config model
            locked = true;
        }

        public void SetConfig(EventFeatureConfigData conf)
        {
            config = conf;
        }

        public EventFeatureConfigData GetConfig()
        {
            return config;
        }

        public string ToLogString()
        {
            return "{ EventFeatureData [Id=\"" + id + "\" locked=" + locked + " config=" + (config != null ? config.ToLogString() : "null") + "}";
        }

        // clone
        public EventFeatureData Clone()
        {
            var item = new EventFeatureData();

            item.id = this.id;
            item.locked = this.locked;
            // The clone shares the same config object rather than copying it.
            item.SetConfig(config);

            return item;
        }

        /// <summary>
        /// Returns false whenever no config is linked, so such a feature matches no type and gets
        /// an empty thumbnail path.
        /// </summary>
        public bool IsOfType(string type)
        {
            return config != null && config.type == type;
        }

        public string GetThumbPath()
        {
            if (IsOfType(EventFeature.Theme))
            {
                return "Phone/Events/Icons/Themes/" + id;
            }
            else if (IsOfType(EventFeature.Catering))
            {
                return "Phone/Events/Icons/Catering/" + id;
            }
            else if (IsOfType(EventFeature.DressCode))
            {
                return "Phone/Events/Icons/DressCodes/" + id;
            }

            return string.Empty;
        }

        /// <summary>
        /// Themes, catering and dress codes each have an icon folder, and any other type gets an
        /// empty string. For example, id "Beach" of type Theme maps to
        /// "Phone/Events/Icons/Themes/Beach".
        /// </summary>
        public static string GetThumbPath(string id, string type)
        {
            if (type == EventFeature.Theme)
            {
                return "Phone/Events/Icons/Themes/" + id;
            }
            else if (type == EventFeature.Catering)
            {
                return "Phone/Events/Icons/Catering/" + id;
            }
            else if (type == EventFeature.DressCode)
            {
                return "Phone/Events/Icons/DressCodes/" + id;
            }

            return string.Empty;
        }

        /// <summary>
        /// Only themes and catering have party asset folders; other types, dress codes included,
        /// return an empty string.
        /// </summary>
        public static string GetAssetPath(string id, string type)
        {
            if (type == EventFeature.Theme)
            {
                return "Party/HomeParty/Themes/" + id;
            }
            else if (type == EventFeature.Catering)
            {
                return "Party/HomeParty/Catering/" + id;
            }

            return string.Empty;
        }

        public static string GetMusicPath(string id)
        {
            return "Party/HomeParty/Music/" + id;
        }
    }    
}
