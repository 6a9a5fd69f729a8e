/*
 * Signal carrying a mission id and a position, the same pair that EndMissionCommand injects as
 * missionId and origin.
 */
using UnityEngine;
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class EndMissionRequestSignal : Signal <string, Vector3>
	{
	}
}
