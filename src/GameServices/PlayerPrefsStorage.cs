/*
 * Adapts Unity PlayerPrefs to the key-value storage interface. Each Store and Retrieve overload
 * forwards to PlayerPrefs, and Flush calls PlayerPrefs.Save to commit pending writes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.GameServices
{    
    public class PlayerPrefsStorage : IKeyValueStorage
    {
        public PlayerPrefsStorage()
        {            
        }        

        public bool Store(string key, string value)
        {
            PlayerPrefs.SetValue(key, value);
            // The result is true whenever the setter returns.
            return true;
        }

        public bool Store(string key, float value)
        {
            PlayerPrefs.SetValue(key, value);
            return true;
        }

        public bool Store(string key, int value)
        {
            PlayerPrefs.SetValue(key, value);
            return true;
        }

        public bool Retrieve(string key, out string value)
        {
            return PlayerPrefs.GetValue(key, out value);
        }

        public bool Retrieve(string key, out float value)
        {
            return PlayerPrefs.GetValue(key, out value);
        }
        public bool Retrieve(string key, out int value)
        {
            return PlayerPrefs.GetValue(key, out value);
        }

        public IEnumerable<string> Keys
        {
            // The key list is always empty, so KeyValuePersistenceProvider.Keys finds no ids over
            // this storage and a Repository built on it starts with no models.
            get { yield break; }
        }

        public void Flush()
        {
            PlayerPrefs.Save();
        }
    }
}
