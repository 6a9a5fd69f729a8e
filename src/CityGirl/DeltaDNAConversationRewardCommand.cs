/*
 * Records a "transaction" analytics event for a conversation reward. Nothing is spent, so
 * productsSpent is an empty cost list, and productsReceived holds the rewards configured for the
 * injected reward id.
 */
using System.Collections.Generic;
using DeltaDNA;

using TabTale.CityGirl;
using strange.extensions.injector.api;

namespace TabTale.CityGirl
{
    public class DeltaDNAConversationRewardCommand : DeltaDNABaseCommand
    {
        [Inject]
        public RewardConfigModel rewardConfigModel { get; set; }

        [Inject]
        public string rewardId { get; set; }

        public override void Execute()
        {
            var builder = new GameEvent("transaction");
            var productsSpent = new DeltaDNA.Product().AddCosts(new List<CostData>());
            builder.AddParam("productsSpent", productsSpent);

            builder.AddParam("transactionServer", GetTransactionServer());

            var productsReceived = new DeltaDNA.Product();
            var rewards = rewardConfigModel.GetReward(rewardId);
            // A reward id with no configured rewards still sends productsReceived, only empty, so
            // the event keeps the same parameter set.
            if (!rewards.IsNullOrEmpty())
            {
                productsReceived.AddRewards(rewards);
            }
            builder.AddParam("productsReceived", productsReceived);
            builder.AddParam("transactionType", "PURCHASE");
            builder.AddParam("transactionName", "Conversation");

            RecordEvent(builder);
        }
    }
}
