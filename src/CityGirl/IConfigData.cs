namespace TabTale.CityGirl
{
  /// <summary>
  /// Clone returns the interface type, so callers cast back to the concrete class to use its
  /// fields.
  /// </summary>
  public interface IConfigData
  {
    // Returns the source table name
    string GetTableName();

    // Returns the id in the sourceTable
    string GetId();

    // Returns a log friendly string
    string ToLogString();

    // Clone this data object
    IConfigData Clone();

    /// <summary>
    /// Determines whether this instance is local.
    /// </summary>
    /// <returns><c>true</c> if this instance is local; otherwise, <c>false</c>.</returns>
    bool IsLocal();
  }
}
