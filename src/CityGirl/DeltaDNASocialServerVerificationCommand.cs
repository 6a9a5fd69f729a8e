/*
 * Records an approved connection after server verification. For Facebook it records a
 * socialConnect event with the Facebook user id, an optional alias and, when gotReward is true,
 * the configured FacebookReward. Any other network records a platformConnected event with the
 * social service's id.
 */
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNASocialServerVerificationCommand: DeltaDNABaseCommand
	{
		[Inject]
		public SocialStateData.Network socialNetwork {get;set;}

		[Inject]
		public bool gotReward {get;set;}

		[Inject]
		public ISocialService socialService {get;set;}

		[Inject]
		public ISocialNetworkService socialNetworkService { get; set;}

		[Inject]
		public SocialStateModel socialStateModel { get; set; }

		[Inject]
		public RewardConfigModel rewardConfigModel { get; set; }
		
		public DeltaDNASocialServerVerificationCommand()
		{
		}

		public override void Execute ()
		{
            // Both the event name and its params depend on the network, so the two Facebook checks
            // must stay in step.
            var eventBuilderName = "platformConnected";
            if (socialNetwork == SocialStateData.Network.Facebook)
            {
                eventBuilderName = "socialConnect";
            }

            var eventBuilder = new GameEvent(eventBuilderName);
            eventBuilder.AddParam("userPlatform", UnityEngine.Application.platform.ToString());
			eventBuilder.AddParam("platformStatus", "Approved");
			if (socialNetwork == SocialStateData.Network.Facebook)
			{
				eventBuilder.AddParam("connectedUserID", socialNetworkService.UserId);
				// The alias is sent only when the network service has a non-empty user name.
				if (!socialNetworkService.UserName.IsNullOrEmpty())
					eventBuilder.AddParam("socialAlias", socialNetworkService.UserName);
				
				eventBuilder.AddParam("socialPlatform", "FACEBOOK");
				if (gotReward)
					AddReward(eventBuilder);
				RecordEvent(eventBuilder);
			} else {
				eventBuilder.AddParam("connectedUserID", socialService.SocialId );
				RecordEvent(eventBuilder);
			}
		}

		/// <summary>
		/// The reward items come from the FacebookReward config entry and are labelled
		/// socialConnect.
		/// </summary>
		private void AddReward(GameEvent eventBuilder)
		{
			var reward = rewardConfigModel.GetReward("FacebookReward");
			Product rewardProducts = new Product();
			rewardProducts.AddRewards(reward);
			eventBuilder.AddParam("reward", new Params().AddParam("rewardProducts", rewardProducts).AddParam("rewardName", "socialConnect"));
		}
	}
}
