/*
 * Parses a JSON string into a DataElement.
 */
namespace TabTale.Data
{
  public interface IJsonDataParser
  {
    DataElement Parse ( string json );
  }
}
