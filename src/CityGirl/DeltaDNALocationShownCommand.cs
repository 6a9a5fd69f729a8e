/*
 * Records an "interstitial" event carrying the injected location string; the location "moreApps"
 * is skipped and records nothing.
 */
using DeltaDNA;

namespace TabTale.CityGirl
{	
	public class DeltaDNALocationShownCommand : DeltaDNABaseCommand
	{
		public DeltaDNALocationShownCommand() {}
		[Inject]
		public string location  {get; set;}

		public override void Execute ()
		{
			if (location == "moreApps")
			{
				return;
			}
			var eventBuilder = new GameEvent("interstitial")
						.AddParam("location", location);
			RecordEvent(eventBuilder);
		}		
	}
}
