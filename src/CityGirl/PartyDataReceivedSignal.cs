using TabTale.CityGirl;
using TabTale.PackageServices;
using strange.extensions.signal.impl;


namespace TabTale.CityGirl
{
	/// <summary>
	/// Dispatched with the received PartyData as its only argument.
	/// </summary>
	public class PartyDataReceivedSignal:Signal<PartyData>
	{
		public PartyDataReceivedSignal()
		{
		
		}	
	}
}
