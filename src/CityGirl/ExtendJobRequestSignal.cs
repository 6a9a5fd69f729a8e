/*
 * Carries the job id, reward origin and target HUD view for ExtendJobCommand.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class ExtendJobRequestSignal : Signal<string, Vector3, HudPropertyView> {}
}
