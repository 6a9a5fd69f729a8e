// Stand-in for the party scene's assets (see Prefabs.cs): a blank prefab for each party theme and catering of the game
// data, and a blank music clip for each theme, under the paths CachePartyAction loads; the
// face-off rank panel; the answers of the guest's offer to go on with the chat game.
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildPartyScene()
        {
            foreach (var feature in GameData("event_feature_config"))
            {
                string id = (string)feature["id"], type = (string)feature["type"];
                if (type == EventFeature.Theme || type == EventFeature.Catering)
                    Prefab(EventFeatureData.GetAssetPath(id, type));
                if (type == EventFeature.Theme)
                    Resources.Register(EventFeatureData.GetMusicPath(id), new AudioClip { name = id });
            }
            Prefab("Party/FashionFaceoff/FashionFaceoffRankPanel", typeof(FashionFaceoffRankPanelView));
            // The guest's offer to go on with the chat game: pay, watch a video or stop.
            foreach (var answer in new[] { "Conversation/YesAnswer", "Conversation/VideoAnswer", "Conversation/NoAnswer" })
            {
                var p = Prefab(answer, typeof(AnswerAmountView));
                var view = p.GetComponent<AnswerAmountView>();
                view.amountTxt = Child<Text>(p, "Amount");
                view.amountGo = view.amountTxt.gameObject;
            }
        }
    }
}
