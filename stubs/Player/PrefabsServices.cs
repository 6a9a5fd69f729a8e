// Stand-in for the game's ad and notification prefabs: blank placeholders of the rewarded video offer
// panels and of the modal that asks the player to allow notifications.
using TabTale.CityGirl;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildRewardedVideoPanels()
        {
            Prefab("Ad/RewardedVideoPanel", typeof(RewardedVideoPanelView));
            Prefab("Ad/RewardedVideoJobPanel", typeof(RewardedVideoPanelView));
        }

        private static void BuildNotificationsModal()
        {
            var p = Prefab("Notifications/NotificationsModal", typeof(NotificationsModal));
            p.GetComponent<NotificationsModal>().bodyTxt = Child<Text>(p, "Body");
        }
    }
}
