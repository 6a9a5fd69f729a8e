// Stand-in for the game's ad prefabs: blank placeholders of the rewarded video offer panels.
using TabTale.CityGirl;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildRewardedVideoPanels()
        {
            Prefab("Ad/RewardedVideoPanel", typeof(RewardedVideoPanelView));
            Prefab("Ad/RewardedVideoJobPanel", typeof(RewardedVideoPanelView));
        }
    }
}
