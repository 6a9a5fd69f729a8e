/*
 * Reports social login outcomes to analytics. A Disconnected result records socialDisconnected
 * with the injected user id, and a Failed result records a failed socialConnect with the device
 * platform. Any other result records nothing.
 */
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	internal class DeltaDNASocialNetworkLoginCommand: DeltaDNABaseCommand
	{
		[Inject]
		public SocialLoginResult loginResult { get; set;}

		[Inject]
		public string userId {get;set;}

		public DeltaDNASocialNetworkLoginCommand()
		{
		}

		public override void Execute ()
		{
			switch (loginResult)
			{
			case SocialLoginResult.Disconnected:
				ReportDisconnect();
				break;

			case SocialLoginResult.Failed:
				ReportFailedLogin();
				break;
			}
		}

		private void ReportFailedLogin()
		{
            var eventBuilder = new GameEvent("socialConnect");
			// The platform name is fixed to FACEBOOK, whatever network was used.
			eventBuilder.AddParam("socialPlatform", "FACEBOOK");
			// Application.platform is the runtime platform enum, sent as its name.
			eventBuilder.AddParam("userPlatform", UnityEngine.Application.platform.ToString());
			eventBuilder.AddParam("platformStatus", "Failed");
			RecordEvent(eventBuilder);
		}

		private void ReportDisconnect()
		{
			var eventBuilder = new GameEvent("socialDisconnected");
			eventBuilder.AddParam("socialPlatform", "FACEBOOK");
			eventBuilder.AddParam("connectedUserID", userId);
			RecordEvent(eventBuilder);
		}
	}
}
