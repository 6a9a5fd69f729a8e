/*
 * Gives game code one entry point to typed data models. Each model type gets its own Repository,
 * created on first request and cached by Type, and every repository shares the persistence
 * provider passed to the constructor. Create, Get and GetOrCreate only touch repository memory,
 * and nothing reaches the provider until Save walks every cached repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace TabTale.GameServices
{
    public class GameDB : IGameDB
    {
        IDatabaseService _persistenceProvider;
        IDictionary<Type, IRepository> _repositories = new Dictionary<Type, IRepository>();

        static int s_loggerModule;

        public GameDB(IDatabaseService persistenceProvider)
        {
            _persistenceProvider = persistenceProvider;
        }

        static GameDB()
        {
            s_loggerModule = Logger.RegisterModule("GameDB");
        }

        /// <summary>
        /// The Repository constructor reads the provider's stored models, so the first request for
        /// a type pays that load cost and later calls reuse the cached instance.
        /// </summary>
        public IRepository<T> GetRepository<T>() where T : DataModel, new()
        {
            IRepository repository;
            if (!_repositories.TryGetValue(typeof(T), out repository))
            {
                repository = new Repository<T>(_persistenceProvider);
                _repositories[typeof(T)] = repository;
            }
            return repository as IRepository<T>;
        }

        public void Save()
        {
            foreach(var repository in _repositories.Values)
            {
                repository.Save();
            }
        }

        public T Create<T>() where T : DataModel, new()
        {
            var repository = GetRepository<T>();
            return repository.Create();
        }


        public T Get<T>(string id) where T : DataModel, new()
        {
            var repository = GetRepository<T>();
            return repository.Get(id);
        }


        public ICollection<T> Get<T>() where T : DataModel, new()
        {
            var repository = GetRepository<T>();
            return repository.Get();
        }

        /// <summary>
        /// Takes the first model the repository holds. When it holds none, a new one is created in
        /// memory, and it is persisted only on the next Save.
        /// </summary>
        public T GetOrCreate<T>() where T : DataModel, new()
        {
            var result = Get<T>().FirstOrDefault();
            if (result == null)
                return Create<T>();
            else
                return result;
        }

        public ITask GetInitializer(IServiceResolver container)
        {
            return container.TaskFactory.FromEnumerableAction(Init, "GameDB");
        }

        /// <summary>
        /// Yields nothing, so the initializer task finishes at once.
        /// </summary>
        System.Collections.IEnumerator Init()
        {
            yield break;
        }
    }
}
