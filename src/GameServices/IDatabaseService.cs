/*
 * Service that writes data models, reads them back by id, and lists the stored keys.
 */
using System.Collections.Generic;

namespace TabTale.GameServices
{
  public interface IDatabaseService : IInterface, IService
  {
    IEnumerable<string> Keys { get; }

    void Write<T> (T model) where T : DataModel;

    T Read<T> (string id) where T : DataModel, new();
  }
}
