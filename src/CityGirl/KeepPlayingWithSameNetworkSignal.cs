/*
 * Strange signal carrying the ConflictData from the keep-current-game dialog buttons.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class KeepPlayingWithSameNetworkSignal : Signal<ConflictData>
	{}
}
