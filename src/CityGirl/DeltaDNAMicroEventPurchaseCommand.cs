/*
 * Records a "transaction" event for buying a micro event. The single configured cost goes in as
 * products spent, and the items of the reward named by the event's rewardId go in as products
 * received.
 */
using System.Collections;
using System.Collections.Generic;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNAMicroEventPurchaseCommand : DeltaDNABaseCommand
	{	
		public DeltaDNAMicroEventPurchaseCommand() {}
		
		#region Strange Injections

		[Inject]
		public MicroEventConfigData microEventData {get; set;}

		[Inject]
		public RewardConfigModel rewardConfigModel {get; set;}

		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{	
			var eventBuilder = new GameEvent("transaction")
				.AddParam("productsSpent", new Product().AddCosts(new List<CostData> { microEventData.cost }))
					.AddParam("transactionServer", GetTransactionServer());

			var rewardProducts = new Product();
			// An empty reward list leaves productsReceived as an empty product rather than leaving
			// it out.
			IList<RewardItemData> rewards = rewardConfigModel.GetReward(microEventData.rewardId);
			if (!rewards.IsNullOrEmpty())
			{
				rewardProducts.AddRewards(rewards);
			}

			eventBuilder.AddParam("productsReceived", rewardProducts)
					.AddParam("transactionType", "PURCHASE")
					.AddParam("transactionName", "MicroEvent");
			RecordEvent(eventBuilder);
		}

		#endregion
	}
}
