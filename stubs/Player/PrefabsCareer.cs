// Stand-in for the game's career prefabs (level up, skills): blank placeholders holding the views
// and the fields their code reads.
using TabTale.CityGirl;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildLevelUpModal()
        {
            var p = Prefab("LevelUp/LevelUpModal", typeof(LevelUpPanelView));
            var view = p.GetComponent<LevelUpPanelView>();
            view.rewardsList = Child<RewardBoxesListView>(p, "Rewards");
            view.unlockedItemsListView = Child<LevelUpUnlockedItemsListView>(p, "Unlocked");
            view.hand = Child<TutorialHand>(p, "Hand");
            view.uiTitleTextFront = Child<Text>(p, "TitleFront");
            view.uiTitleTextBack = Child<Text>(p, "TitleBack");
            view.uiLevelText = Child<Text>(p, "Level");
            view.uiLevelIcon = Child<Image>(p, "LevelIcon");
            view.uiLevelUpCongratsText = Child<Text>(p, "Congrats");
            view.collectBtn = Child<Button>(p, "Collect");
        }

        private static void BuildSkillsModal()
        {
            var p = Prefab("Skills/SkillsModal", typeof(SkillsPanelView));
            var list = Child<SkillsItemsListView>(p, "Skills");
            p.GetComponent<SkillsPanelView>().skillsItemListView = list;
            var item = new UnityEngine.GameObject("SkillItem", typeof(SkillItemView));
            var row = item.GetComponent<SkillItemView>();
            row.uiSkillName = Child<Text>(item, "Name");
            row.uiLevel = Child<Text>(item, "Level");
            row.uiSkipPrice = Child<Text>(item, "SkipPrice");
            row.uiButtonSkip = Child<Button>(item, "Skip");
            row.uiButtonLearn = Child<Button>(item, "Learn");
            row.skillRequirementListView = Child<SkillRequirementListView>(item, "Requirements");
            list.prefabData.itemPrefab = item;
        }
    }
}
