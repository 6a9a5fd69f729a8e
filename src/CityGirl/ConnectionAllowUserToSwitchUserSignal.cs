/*
 * StrangeIoC signal that hands a NewSocialPlayerData payload to its listeners when dispatched.
 */
using strange.extensions.signal.impl;


namespace TabTale.CityGirl
{
	public class ConnectionAllowUserToSwitchUserSignal:Signal<NewSocialPlayerData>
	{
		public ConnectionAllowUserToSwitchUserSignal()
		{
		
		}	
	}
}
