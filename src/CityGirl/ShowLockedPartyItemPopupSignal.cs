/*
 * Carries the anchor transform and the locked item. ThemeItemView sends it from its lock icon, and
 * PartyWizard raises its blocker mask when it arrives.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.CityGirl
{
	public class ShowLockedPartyItemPopupSignal: Signal<Transform, EventFeatureData>
	{
		
	}
}
