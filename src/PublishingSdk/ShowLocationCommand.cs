using strange.extensions.command.impl;
using TabTale.Monetization;

namespace TabTale.PublishingSdk
{
	/// <summary>
	/// Shows an ad location when it is ready, then reports it on LocationShownSignal.
	/// </summary>
	public class ShowLocationCommand : Command
	{
		[Inject]
		public string location { get; set; }

		[Inject]
		public IMonetizationModule psdkModule { get; set; }

		[Inject]
		public LocationShownSignal locationShownSignal { get; set; }

		public override void Execute()
		{
			if (!psdkModule.QueryLocationStatus(location).IsReady())
				return;

			psdkModule.ShowLocation(location);
			locationShownSignal.Dispatch(location);
		}
	}
}
