namespace TabTale.CityGirl
{
  /// <summary>
  /// Same shape as IConfigData without IsLocal; Clone returns ISharedData, not the concrete type.
  /// </summary>
  public interface ISharedData
  {
    // Returns the source table name
    string GetTableName();

    // Returns the id in the sourceTable
    string GetId();

    // Returns a log friendly string
    string ToLogString();

    // Clone this data object
    ISharedData Clone();
  }
}
