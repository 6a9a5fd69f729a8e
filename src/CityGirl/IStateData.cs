namespace TabTale.CityGirl
{
  /// <summary>
  /// Identified only by state name; unlike config and shared data it has no table or id.
  /// </summary>
  public interface IStateData
  {
    // Returns the state name
    string GetStateName();

    // Returns a log friendly string
    string ToLogString();

    // Clone this data object
    IStateData Clone();
  }
}
