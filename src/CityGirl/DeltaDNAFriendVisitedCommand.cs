/*
 * Carries the result of a friend visit through a signal and records it as a "friendVisited"
 * analytics event. VisitEndedData holds the host, whether they are a Facebook friend, the rating,
 * an optional reward id, the visit type and how many items were borrowed. The command copies these
 * into the event and nests the configured reward under "reward" when there is one.
 */
using DeltaDNA;
using TabTale.CityGirl;
using strange.extensions.injector.api;

namespace TabTale.CityGirl
{
    public class FriendVisitEndedSignal : strange.extensions.signal.impl.Signal<VisitEndedData>
    {
    }

    public class VisitEndedData
    {
        public string hostId;
        public bool isFacebookFriend;
        public float rating;
        public string rewardId;
        public string visitType;
        public int numberOfItemsBorrowed;

        /// <summary>
        /// The parameter isFBFriend fills isFacebookFriend, and every other field takes the
        /// parameter of the same name.
        /// </summary>
        public VisitEndedData(string hostId, bool isFBFriend, float rating, string rewardId, string visitType, int numberOfItemsBorrowed)
        {
            isFacebookFriend = isFBFriend;
            this.hostId = hostId;
            this.rating = rating;
            this.rewardId = rewardId;
            this.visitType = visitType;
            this.numberOfItemsBorrowed = numberOfItemsBorrowed;
        }
    }

    public class DeltaDNAFriendVisitedCommand : DeltaDNABaseCommand
    {
        [Inject]
        public VisitEndedData visitEndData { get; set; }

        [Inject]
        public RewardConfigModel rewardConfigModel { get; set; }
        
        public override void Execute()
        {
            var builder = new GameEvent("friendVisited");

            builder.AddParam("userIDTargeted", visitEndData.hostId);
            builder.AddParam("friendType", visitEndData.isFacebookFriend ? "Facebook" : "Non Facebook");

            // A rating of 0 or below is left out of the event, while a rating of 3.5 would be sent
            // as is.
            if (visitEndData.rating > 0)
            {
                builder.AddParam("friendRating", visitEndData.rating);
            }

            builder.AddParam("numberOfItemsBorrowed", visitEndData.numberOfItemsBorrowed);
            builder.AddParam("visitType", visitEndData.visitType);

            // The reward block needs both a non-empty reward id and a non-empty configured reward
            // list. Otherwise the event has no "reward" parameter at all.
            if (!StringExtensions.IsNullOrEmpty(visitEndData.rewardId))
            {
                var reward = rewardConfigModel.GetReward(visitEndData.rewardId);
                if (!reward.IsNullOrEmpty())
                {
                    var productsReceived = new DeltaDNA.Product();
                    productsReceived.AddRewards(reward);
                    // The reward goes in as a nested Params object holding the products and the
                    // fixed name "visitFriend".
                    var rewardParams = new DeltaDNA.Params().AddParam("rewardProducts", productsReceived);
                    rewardParams.AddParam("rewardName", "visitFriend");
                    builder.AddParam("reward", rewardParams);
                }
            }

            RecordEvent(builder);
        }
    }

}
