/*
 * Parameterless Strange-IoC signal; listeners get the notification alone, without data.
 */
using TabTale.CityGirl.AvatarSystem;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl.AvatarSystem {
	public class AvatarOutfitChangesApplied : Signal {
	}
}
