/*
 * Holds one model type's data in memory, keyed by id, and loads it from the persistence provider
 * when the repository is constructed. Create and Get work only on that dictionary, and Save writes
 * every held model back through the provider with one Write per model.
 */
using System;
using System.Collections.Generic;


namespace TabTale.GameServices
{
    public class Repository<T> : IRepository<T> where T : DataModel, new()
    {
        IDatabaseService _persistenceProvider;

        IDictionary<string, T> _data = new Dictionary<string, T>();

        string _name;

        public Repository(IDatabaseService persistenceProvider)
        {
            _persistenceProvider = persistenceProvider;

            ReadAll();

            _name = string.Format("Repository:{0}", typeof(T).Name);
        }

        void ReadAll()
        {
            // Every key the provider reports is tried as an id of T, and only ids for which the
            // provider returns a model are kept.
            foreach(var id in _persistenceProvider.Keys)
            {
                var element = Read(id);
                if (element != null)
                {
                    _data[id] = Read(id);
                }
            }
        }        

        T Read(string id)
        {
            var model = _persistenceProvider.Read<T>(id);
            return model;
        }

        void Store(DataModel data)
        {
            _persistenceProvider.Write(data);
        }

        public T Get(string key)
        {
            T model;
            if(_data.TryGetValue(key, out model))
            {
                return model;
            }
            return null;
        }

        public T Create()
        {
            var newModel = new T();
            // The entry is keyed by the Id the new model holds right after construction, and it
            // reaches storage only on Save.
            _data[newModel.Id] = newModel;
            return newModel;
        }

        public ICollection<T> Get()
        {
            // Returns the dictionary's live value collection, so later Create calls show up in it.
            return _data.Values;
        }

        public void Save()
        {
            foreach(var d in _data.Values)
            {
                Store(d);
            }            
        }

        public Type Type
        {
            get { return typeof(T); }
        }
    }
}
