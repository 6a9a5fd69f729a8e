/*
 * Reports an item id and how its expiry was resolved.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class ItemExpiredResultSignal : Signal<string, ExpiryResult> {}
}
