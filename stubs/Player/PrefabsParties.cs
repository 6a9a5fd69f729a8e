// Stand-in for the game's party prefabs: blank placeholders holding the views and the fields their code reads.
using TabTale;
using TabTale.CityGirl;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildPartyIsSetDialog()
        {
            var p = Prefab("Party/PartyIsSetDialog", typeof(PartyIsSetDialog));
            var timer = Child<TimeToPartyView>(p, "TimeToParty");
            timer.fill = Child<Image>(timer.gameObject, "Fill");
            timer.timeToParty = Child<Text>(timer.gameObject, "Text");
            p.GetComponent<PartyIsSetDialog>().timeToPartyCountdown = timer;
        }

        private static void BuildPartyScoreModal()
        {
            var p = Prefab("Party/PartyScoreModal", typeof(PartyScoreView));
            var view = p.GetComponent<PartyScoreView>();
            view.stars = new[] { Child<GoToggle>(p, "Star1"), Child<GoToggle>(p, "Star2"), Child<GoToggle>(p, "Star3") };
            view.descriptionTxt = Child<Text>(p, "Description");
            view.styleScoreTxt = Child<Text>(p, "Style");
            view.socialScoreTxt = Child<Text>(p, "Social");
            view.totalScoreTxt = Child<Text>(p, "Total");
            view.rewardsList = Child<RewardBoxesListView>(p, "Rewards");
            view.rewardsList.prefabData.itemPrefab = RewardBoxItem();
        }
    }
}
