/*
 * Strange signal carrying a single bool result to its listeners.
 */
using UnityEngine;
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class FacebookVerificationWithServerCompleteSignal : Signal<bool>
	{}
}
