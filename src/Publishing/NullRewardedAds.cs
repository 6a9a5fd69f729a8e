/*
 * Rewarded-ads service that reuses NullPopups unchanged, so nothing is ever shown.
 */
namespace TabTale.Publishing
{
    public class NullRewardedAds : NullPopups, IRewardedAds
    {
        public NullRewardedAds()
        {

        }
    }
}
