/*
 * StrangeIoC signal with no payload; it adds nothing to the base Signal.
 */
using strange.extensions.signal.impl;


namespace TabTale.CityGirl
{
	public class PartyCanceledSignal:Signal
	{

		public PartyCanceledSignal()
		{
		
		}	
	}
}
