/*
 * Repository contracts: a non-generic base with Save and the stored Type, and a typed one that
 * adds create and lookup.
 */
using System;
using System.Collections.Generic;

namespace TabTale.GameServices
{
  public interface IRepository
  {
    void Save ();

    Type Type { get; }
  }

  public interface IRepository<T> : IRepository where T : DataModel
  {
    T Get ( string key );

    T Create ();

    ICollection<T> Get();
  }
}
