/*
 * Plain data for a rewarded-ad offer dialog: title, message, rewards, the location reported when
 * the ad is requested, and optional extra data that defaults to null.
 */
using System.Collections.Generic;

namespace TabTale.CityGirl
{
    public class RewardedAdOfferData
    {
        public string title;
        public string message;
        public List<RewardItemData> rewards;
        public string location;
        public string extraData;

        public RewardedAdOfferData(string title, string message, List<RewardItemData> rewards, string location, string extraData = null)
        {
            this.title = title;
            this.message = message;
            this.rewards = rewards;
            this.location = location;
            this.extraData = extraData;
        }
    }
}
