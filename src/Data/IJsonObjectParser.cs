/*
 * Converts between JSON strings and typed objects in both directions.
 */
namespace TabTale.Data
{
  public interface IJsonObjectParser
  {
    T Read<T> ( string json );
    string Write<T> (T obj);
  }
}
