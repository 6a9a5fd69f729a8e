/*
 * Keeps data models in memory, grouped by short type name and then by id, and mirrors them to one
 * JSON file per type under Unity's persistent data path. Awake loads the matching files back.
 * Write updates the in-memory entry and then rewrites the file of every type, so each write costs
 * a full save. Read and Keys answer only from memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using LitJson;


namespace TabTale.GameServices
{
    public class JSonDatabaseProvider : MonoService, IDatabaseService
    {
        /// <summary>
        /// Prefix of every storage file; each type file is named with this prefix, one separator
        /// character, then the type name.
        /// </summary>
        public string fileName = "_storage";
        AutoDictionary<string, Dictionary<string, DataModel>> _data = new AutoDictionary<string, Dictionary<string, DataModel>>();


        [Serializable]
        public class Container
        {
            public string json;
            public Type type;
        }

        void Awake()
        {
            Load();
        }

        void Load()
        {
            _data.Clear();

            string path = Application.persistentDataPath + "/" + fileName;
            DirectoryInfo directoryInfo = new DirectoryInfo(Application.persistentDataPath);
            foreach (FileInfo file in directoryInfo.GetFiles())
            {
                if (file.FullName.StartsWith(path))
                {
                    // With the default prefix, a file ending in _storage_PlayerData yields the
                    // type name PlayerData, because the substring skips the prefix plus one
                    // separator character. A file named just _storage gives length -1 and is
                    // skipped.
                    int length = file.FullName.Length - path.Length - 1;
                    if(length > 0)
                    {
                        string typeName = file.FullName.Substring(path.Length + 1, length);                            
                        // The lookup uses the name taken from the file and is limited to DataModel
                        // types; the first match wins, and a file whose name matches no type is
                        // logged and ignored.
                        Type type = ReflectionUtils.FindTypes(typeName, typeof(DataModel)).FirstOrDefault();
                        if(type == null)
                        {
                            Logger.LogWarning(name, string.Format("unable to locate type {0} in assembly", typeName));
                        }
                        else
                        {
                            StreamReader reader = null;
                            try
                            {
                                reader = new StreamReader(file.FullName);
                                string readToEnd = reader.ReadToEnd();

                                // The file holds a JSON object that maps ids to models. Each value
                                // is re-serialized and mapped to the located type on its own, so
                                // an entry that does not map to a DataModel is logged and the rest
                                // still load.
                                var jdata = JsonMapper.ToObject(readToEnd);
                                foreach (string key in jdata.Keys)
                                {
                                    var value = jdata[key];
                                    var valueJson = value.ToJson();
                                    var valueObj = JsonMapper.ToObject(valueJson, type) as DataModel;
                                    if (valueObj == null)
                                    {
                                        Logger.LogWarning(name, string.Format("failed to deserialize object of type {0} from json {1}", typeName, valueJson));
                                    }
                                    else
                                    {
                                        _data[typeName][key] = valueObj;
                                    }
                                }                            
                            }
                            finally
                            {
                                if (reader != null)
                                    reader.Close();
                            }
                        }
                    }
                }
            }
        }

        public IEnumerable<string> Keys
        {
            get
            {
                // Ids of every type are merged, so a repository reading these keys also receives
                // ids stored under other types.
                return _data.Values.SelectMany(d => d.Keys);
            }
        }

        public void Write<T>(T model) where T : DataModel
        {
            // Models are grouped by the runtime type's short name, which Read and the file names
            // also use.
            _data[model.GetType().Name][model.Id] = model;
            Save();
        }

        void Save()
        {
            FileStream file = null;
            string path = Application.persistentDataPath + "/" + fileName;
            foreach (var dataEntry in _data)
            {
                string modelType = dataEntry.Key;
                string filePath = "<error>";
                // Failures are logged per type and the loop moves on, so one unwritable file does
                // not stop the others; Write gives its caller no error.
                try
                {
                    filePath = path + "_" + modelType;

                    // FileMode.Create truncates an existing file, so each type file is replaced by
                    // the current in-memory set.
                    file = File.Open(filePath, FileMode.Create);

                    var text = LitJson.JsonMapper.ToJson(dataEntry.Value);
                    byte[] buffer = text.ToByteArray();
                    file.Write(buffer, 0, buffer.Length);
                }
                catch(UnauthorizedAccessException)
                {
                    Logger.LogWarning(name, string.Format("access denied to file {0}", filePath));
                }
                catch(Exception e)
                {
                    Logger.LogWarning(name, string.Format("error occured while writing object to file {0}: {1}, in: {2}", filePath, e.Message, e.StackTrace));
                }
                finally
                {
                    if (file != null)
                        file.Close();
                }
            }
        }



        public T Read<T>(string id) where T : DataModel, new()
        {
            var modelType = typeof(T).Name;
            var models = _data[modelType];
            DataModel model;
            if (models.TryGetValue(id, out model))
            {
                return model as T;
            }
            return null;
        }
    }
}
