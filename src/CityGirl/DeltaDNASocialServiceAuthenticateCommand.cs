/*
 * Records a failed platformConnected analytics event when social service authentication fails. A
 * successful authentication records nothing here.
 */
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	internal class DeltaDNASocialServiceAuthenticateCommand: DeltaDNABaseCommand
	{
		[Inject]
		public bool isAuthenticated {get;set;}

		public DeltaDNASocialServiceAuthenticateCommand()
		{
		}

		public override void Execute ()
		{
			if(!isAuthenticated)
			{
				var eventBuilder = new GameEvent("platformConnected");
				// Only the device platform and the Failed status are sent.
				eventBuilder.AddParam("userPlatform", UnityEngine.Application.platform.ToString());
				eventBuilder.AddParam("platformStatus", "Failed");
				RecordEvent(eventBuilder);
			}
		}
	}
}
