/*
 * Carries the expired item's string, which is injected into ItemExpiredCommand.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class ItemExpiredSignal : Signal<string> {}
}
