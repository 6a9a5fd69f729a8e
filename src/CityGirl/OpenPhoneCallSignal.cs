/*
 * Signal carrying the MissionData that OpenPhoneCallCommand injects and passes to the phone call
 * modal.
 */
using TabTale;
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
   public class OpenPhoneCallSignal : Signal<MissionData>
	{
	}
}
