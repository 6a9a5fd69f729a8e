/*
 * Parameterless Strange signal; dispatching it carries no payload.
 */
using UnityEngine;
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class ConnectToFacebookSignal : Signal
	{}
}
