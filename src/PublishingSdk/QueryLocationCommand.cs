using strange.extensions.command.impl;
using TabTale.Monetization;

namespace TabTale.PublishingSdk
{
	/// <summary>
	/// Answers a QueryLocationSignal with the location's status on LocationStatusSignal.
	/// </summary>
	public class QueryLocationCommand : Command
	{
		[Inject]
		public string location { get; set; }

		[Inject]
		public IMonetizationModule psdkModule { get; set; }

		[Inject]
		public LocationStatusSignal locationStatusSignal { get; set; }

		public override void Execute()
		{
			locationStatusSignal.Dispatch(location, psdkModule.QueryLocationStatus(location));
		}
	}
}
