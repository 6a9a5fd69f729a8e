/*
 * Holds one text_config row mapping a text id to its string value, with table name, id and local
 * flag exposed through IConfigData and a Clone that copies the three fields.
 */
using System;
using UnityEngine;

namespace TabTale.CityGirl
{
    [Serializable]
    public class TextConfigData : IConfigData
    {
        public string id;
        public bool isLocal;
        public string value;

        public string GetTableName()
        {
            return "text_config";
        }

        public string GetId()
        {
            return id;
        }

        public bool IsLocal()
        {
            return isLocal;
        }

        public string ToLogString()
        {
            // Quoting id and value keeps empty strings visible in log lines.
            return "{ Text: \"" + id + "\"=\"" + value + "\" }";
        }

        public IConfigData Clone()
        {
            var clone = new TextConfigData();
            clone.id = id;
            clone.isLocal = isLocal;
            clone.value = value;
            
            return clone;
        }
    }   
}
