using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Logs how a Facebook friends invitation ended (sent, or cancelled or failed).
	/// </summary>
	public class SocialNetworkAppRequestResultCommand : Command
	{
		[Inject] public bool sent { get; set; }
		[Inject] public string rawResult { get; set; }

		public override void Execute()
		{
			Logger.Log(LoggerModules.Facebook, "App request {0}: {1}", sent ? "sent" : "not sent", rawResult);
		}
	}
}
