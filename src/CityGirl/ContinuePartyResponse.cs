/*
 * StrangeIoC signal with no payload; it adds nothing to the base Signal.
 */
using TabTale.CityGirl;
using strange.extensions.signal.impl;


namespace TabTale.CityGirl
{
	public class ContinuePartyResponse: Signal
	{
		public ContinuePartyResponse()
		{
		
		}	
	}
}
