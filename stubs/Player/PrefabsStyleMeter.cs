// Stand-in for the game's style meter panel prefab (see Prefabs.cs): a blank placeholder holding the panel's view,
// its meter, reward boxes and comment feed, and the fields their code reads.
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildStyleMeterPanel()
        {
            var p = Prefab(StyleMeterView.prefabPath, typeof(AppModalView), typeof(StyleMeterView));
            var view = p.GetComponent<StyleMeterView>();
            view.avatarImage = Child<Image>(p, "Avatar");
            view.userName = Child<Text>(p, "Name");
            view.collectRewardButton = Child<Button>(p, "Collect");
            view.styleSlider = Child<StyleSlider>(p, "Meter");
            view.styleSlider.slider = Child<Slider>(view.styleSlider.gameObject, "Slider");
            view.styleSlider.hotAnimator = Child<Animator>(view.styleSlider.gameObject, "Hot");
            view.styleSlider.handleAnimator = Child<Animator>(view.styleSlider.gameObject, "Handle");
            view.rewards = new[] { Child<RewardBoxView>(p, "JobPoints"), Child<RewardBoxView>(p, "Diamonds") };
            view.feedTitle = Child<Transform>(p, "FeedTitle").gameObject;
            view.tweetSnds = new AudioClip[] { null };
            view.tweetsListView = Child<StyleMeterTweetListView>(p, "Feed");
            var tweet = new GameObject("Tweet", typeof(StyleMeterTweetView)).GetComponent<StyleMeterTweetView>();
            tweet.uiPhoto = Child<Image>(tweet.gameObject, "Photo");
            tweet.uiName = Child<Text>(tweet.gameObject, "Name");
            tweet.uiMagazine = Child<Text>(tweet.gameObject, "Magazine");
            tweet.uiMessage = Child<Text>(tweet.gameObject, "Message");
            view.tweetsListView.prefabData.itemPrefab = tweet.gameObject;
        }
    }
}
