/*
 * Change-notification delegate carrying the action plus the old and new item collections.
 */
using System.Collections.Generic;

namespace TabTale.Collections
{
  public delegate void CollectionChangedEventHandler<TItem> ( object sender, CollectionAction action, ICollection<TItem> oldItems, ICollection<TItem> newItems );
}
