namespace TabTale.Collections
{
  // A collection change event type
  public enum CollectionAction
  {
    // Item added
    Add,
    // Item moved
    Move,
    // Items removed
    Remove,
    // Items items replaced
    Replace,
    // All items removed
    Reset
  }
}
