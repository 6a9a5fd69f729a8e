using System.Collections;
using TabTale.CityGirl;
using TabTale.Monetization;
using TabTale.Plugins.PSDK;

namespace TabTale.PublishingSdk
{
	/// <summary>
	/// Connects the publishing SDK's rewarded ads to the game: as a module it registers itself with
	/// StrangeRoot, and as a context plugin it answers the rewarded ad and ad location signals with
	/// the SDK's commands.
	/// </summary>
	public class PsdkMonetizationModule : Module, IMonetizationModule, IContextPlugin
	{
		protected override IEnumerator ModuleInitializer()
		{
			StrangeRoot root = _moduleContainer.Get<StrangeRoot>();
			if (root != null)
			{
				root.RegisterContextPlugin(this);
			}
			else
			{
				Logger.LogWarning("PsdkMonetizationModule", "no StrangeRoot module: rewarded ads are not bound");
			}
			yield break;
		}

		public bool Bind(GameContext gameContext)
		{
			gameContext.injectionBinder.Bind<IMonetizationModule>().ToValue(this);
			gameContext.commandBinder.Bind<QueryRewardedAdSignal>().To<QueryRewardedAdCommand>();
			gameContext.commandBinder.Bind<ShowRewardedAdSignal>().To<ShowRewardedAdCommandImpl>();
			gameContext.commandBinder.Bind<QueryLocationSignal>().To<QueryLocationCommand>();
			gameContext.commandBinder.Bind<ShowLocationSignal>().To<ShowLocationCommand>();
			return true;
		}

		public LocationStatus QueryRewardedAdStatus()
		{
			return PSDKMgr.Instance.GetRewardedAdsService().IsAdReady() ? LocationStatus.Loaded : LocationStatus.Failed;
		}

		public LocationStatus QueryLocationStatus(string location)
		{
			return PSDKMgr.Instance.GetLocationManagerService().IsLocationReady(location) ? LocationStatus.Loaded : LocationStatus.Failed;
		}

		public void ShowLocation(string location)
		{
			PSDKMgr.Instance.GetLocationManagerService().Show(location);
		}
	}
}
