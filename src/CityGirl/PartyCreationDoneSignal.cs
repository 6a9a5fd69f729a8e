/*
 * StrangeIoC signal that hands a PartyData payload to its listeners when dispatched.
 */
using TabTale.CityGirl;
using strange.extensions.signal.impl;


namespace TabTale.CityGirl
{
	public class PartyCreationDoneSignal:Signal<PartyData>
	{
		public PartyCreationDoneSignal()
		{
		
		}	
	}
}
