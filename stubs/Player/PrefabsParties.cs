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

        /// <summary>The suggested outfit pack's panel: its texts, close button, popup and a row for each of a pack's three items.</summary>
        private static void BuildSuggestedOutfitPanel()
        {
            var p = Prefab("Party/SuggestedOutfitPanel", typeof(UnityEngine.RectTransform), typeof(InnerPopUpOpenClose), typeof(SuggestedOutfitView));
            var view = p.GetComponent<SuggestedOutfitView>();
            view.popUp = p.GetComponent<InnerPopUpOpenClose>();
            view.uiBuyButtonText = Child<Text>(p, "BuyText");
            view.uiPartyName = Child<Text>(p, "PartyName");
            view.uiPriceBeforeDiscount = Child<Text>(p, "PriceBefore");
            view.uiPriceAfterDiscount = Child<Text>(p, "PriceAfter");
            view.uiDiscountPercent = Child<Text>(p, "Discount");
            view.closeButton = Child<Button>(p, "Close");
            for (int i = 0; i < 3; ++i)
            {
                var item = Child<SuggestedOutfitItemView>(p, "Item" + i);
                item.uiStylePoints = Child<Text>(item.gameObject, "Style");
                item.uiName = Child<Text>(item.gameObject, "Name");
                item.uiPrice = Child<Text>(item.gameObject, "Price");
                item.image = Child<ChildGoLoader>(item.gameObject, "Image");
                view.itemViews.Add(item);
            }
        }
    }
}
