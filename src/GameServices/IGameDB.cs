/*
 * Game database service with per-type repositories, model creation, and lookup by id or as a whole
 * collection. It also offers get-or-create and a Save.
 */
using System.Collections.Generic;

namespace TabTale.GameServices
{
    public interface IGameDB : IInterface, IService
    {
        IRepository<T> GetRepository<T>() where T : DataModel, new();

        void Save();

        T Create<T> () where T : DataModel, new();

        T Get<T> ( string id ) where T : DataModel, new();

        ICollection<T> Get<T>() where T : DataModel, new();

        T GetOrCreate<T> () where T : DataModel, new();
    }
}
