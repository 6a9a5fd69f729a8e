/*
 * Parameterless Strange-IoC signal; dispatching it passes no data to listeners.
 */
using TabTale.CityGirl.AvatarSystem;
using strange.extensions.signal.impl;


namespace TabTale.CityGirl.AvatarSystem {
	public class AvatarOutfitChangesFailed : Signal
	{
	}	
}
