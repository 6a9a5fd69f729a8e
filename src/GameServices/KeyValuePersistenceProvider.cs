/*
 * Persists data models in a flat key-value store by reflection. Each model becomes one key per
 * public instance property of type string, float or int, named as the id, a slash, then the
 * property name, plus an id/type key that holds the short type name. Read builds a fresh model and
 * fills only the properties whose keys exist, and Keys recovers the model ids from the stored key
 * names.
 */
using TabTale.GameServices;
using System;
using System.Collections.Generic;
using System.Reflection;


namespace TabTale.GameServices
{    
    public class KeyValuePersistenceProvider : IDatabaseService
    {
        const string s_logModule = "KeyValuePersistenceProvider";

        IKeyValueStorage _storage;

        public KeyValuePersistenceProvider(IKeyValueStorage storage)
        {
            _storage = storage;
        }

        public IEnumerable<string> Keys
        {
            get
            {
                // The dictionary removes duplicates. Each id is the part of a storage key before
                // the first '/', and a key with no '/' is returned whole.
                var ids = new Dictionary<string, string>();
                foreach (var key in _storage.Keys)
                {
                    var id = key.Split('/')[0];
                    ids[id] = id;
                }
                foreach (var id in ids.Values)
                {
                    yield return id;
                }                
            }
        }

        public void Write<T>(T model) where T : DataModel
        {
            string id = model.Id;
            Type t = model.GetType();
            // The type key is written, but Read does not consult it; Read takes the type from its
            // generic argument.
            _storage.Store(id + "/type", t.Name);
            // Properties of any other type are skipped silently on both write and read, so they
            // are not persisted.
            PropertyInfo[] propertyInfos = t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo info in propertyInfos)
            {
                string key = id + "/" + info.Name;
                try
                {
                    if (info.PropertyType == typeof(string))
                    {                        
                        _storage.Store(key, (string) info.GetValue(model, null));
                    }
                    else if (info.PropertyType == typeof(float))
                    {
                        _storage.Store(key, (float) info.GetValue(model, null));
                    }
                    else if (info.PropertyType == typeof(int))
                    {
                        _storage.Store(key, (int)info.GetValue(model, null));
                    }
                }
                catch (ArgumentException e)
                {
                    // GetValue throws ArgumentException for a property without a get accessor;
                    // that property is logged and the rest are still written.
                    Logger.Log(s_logModule, e);
                }
            }
            // Flush runs once per model, after all of its keys are stored.
            _storage.Flush();
        }

        public T Read<T>(string id) where T : DataModel, new()
        {
            Type t = typeof(T);
            // A new model is always returned, even for an id with no stored keys, in which case it
            // keeps the values its parameterless constructor set.
            T model = new T();
            PropertyInfo[] propertyInfos = t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo info in propertyInfos)
            {
                string key = id + "/" + info.Name;
                try
                {
                    if (info.PropertyType == typeof(string))
                    {
                        string value;
                        if (_storage.Retrieve(key, out value))
                        {
                            info.SetValue(model, value, null);
                        }
                    }
                    else if (info.PropertyType == typeof(float))
                    {
                        float value;                        
                        if (_storage.Retrieve(key, out value))
                        {
                            info.SetValue(model, value, null);
                        }
                    }
                    else if (info.PropertyType == typeof(int))
                    {
                        int value;
                        if (_storage.Retrieve(key, out value))
                        {
                            info.SetValue(model, value, null);
                        }
                    }
                }  
                catch (ArgumentException e)
                {
                    // SetValue throws ArgumentException for a property without a set accessor; it
                    // is logged and keeps its constructed value.
                    Logger.Log(s_logModule, e);
                }
            }
            return model;
        }

        public ITask GetInitializer(IServiceResolver resolver)
        {
            return resolver.TaskFactory.FromEnumerableAction(Init, s_logModule);
        }

        System.Collections.IEnumerator Init()
        {
            yield break;
        }
    }
}
