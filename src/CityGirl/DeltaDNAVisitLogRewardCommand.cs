/*
 * Records a visit-picture reward as a transaction analytics event. Nothing is spent, and the
 * reward items configured under the injected reward id are reported as received.
 */
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;

using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNAVisitLogRewardCommand:DeltaDNABaseCommand
	{
		[Inject]
		public RewardConfigModel rewardConfigModel { get; set; }
		
		[Inject]
		public string rewardId  { get; set; }		
		
		public override void Execute() 
		{
			GameEvent eventBuilder = new GameEvent("transaction");
			eventBuilder.AddParam("productsSpent", new Product().AddCosts(new List<CostData>()));
			eventBuilder.AddParam("transactionServer", GetTransactionServer());
			Product reward = new Product();
			IList<RewardItemData> items = rewardConfigModel.GetReward(rewardId);
			
			// A missing or empty reward still sends productsReceived, as an empty product.
			if(!items.IsNullOrEmpty())
			{				
				reward.AddRewards(items);			
			}
			
			eventBuilder.AddParam("productsReceived", reward);
			eventBuilder.AddParam("transactionType", "PURCHASE");
			eventBuilder.AddParam("transactionName", "Visit Picture");
			RecordEvent(eventBuilder);
		}
	}
}
