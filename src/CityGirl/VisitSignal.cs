/*
 * Carries the player id to visit, and an empty id means a random player.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class VisitSignal : Signal<string> {}
}
