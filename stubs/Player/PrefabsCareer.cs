// Stand-in for the game's career prefabs (level and rank up, skills, skill level up, job contract, job finished):
// blank placeholders holding the views and the fields their code reads.
using System.Collections.Generic;
using TabTale;
using TabTale.CityGirl;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildLevelUpModal()
        {
            LevelUpPanel("LevelUp/LevelUpModal");
        }

        /// <summary>RankUpCommand's pending dialog: the level-up panel's view, which shows and collects any pending dialog's rewards.</summary>
        private static void BuildRankUpPanel()
        {
            LevelUpPanel("Ranks/RankUpPanel");
        }

        private static void LevelUpPanel(string path)
        {
            var p = Prefab(path, typeof(AppModalView), typeof(UnityEngine.Animator), typeof(LevelUpPanelView));
            var view = p.GetComponent<LevelUpPanelView>();
            view.rewardsList = Child<RewardBoxesListView>(p, "Rewards");
            view.unlockedItemsListView = Child<LevelUpUnlockedItemsListView>(p, "Unlocked");
            view.hand = Child<TutorialHand>(p, "Hand");
            view.hand._anim = view.hand.gameObject.AddComponent<UnityEngine.Animator>();
            view.hand.hand = Child<UnityEngine.Transform>(view.hand.gameObject, "Finger").gameObject;
            view.uiTitleTextFront = Child<Text>(p, "TitleFront");
            view.uiTitleTextBack = Child<Text>(p, "TitleBack");
            view.uiLevelText = Child<Text>(p, "Level");
            view.uiLevelIcon = Child<Image>(p, "LevelIcon");
            view.uiLevelUpCongratsText = Child<Text>(p, "Congrats");
            view.collectBtn = Child<Button>(p, "Collect");
            view.rewardsList.prefabData.itemPrefab = RewardBoxItem();
            var unlocked = new UnityEngine.GameObject("UnlockedItem", typeof(LevelUpUnlockItemView));
            unlocked.GetComponent<LevelUpUnlockItemView>().uiIcon = Child<Image>(unlocked, "Icon");
            unlocked.GetComponent<LevelUpUnlockItemView>().uiAmountText = Child<Text>(unlocked, "Amount");
            view.unlockedItemsListView.prefabData.itemPrefab = unlocked;
        }

        /// <summary>The item of the reward lists (RewardBoxesListView): a reward's icon and amount.</summary>
        private static UnityEngine.GameObject RewardBoxItem()
        {
            var item = new UnityEngine.GameObject("RewardBox", typeof(RewardBoxView));
            item.GetComponent<RewardBoxView>().amountTxt = Child<Text>(item, "Amount");
            item.GetComponent<RewardBoxView>().image = Child<Image>(item, "Icon");
            return item;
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
            var requirement = new UnityEngine.GameObject("Requirement", typeof(RequirementItemView));
            requirement.GetComponent<RequirementItemView>().uiPoints = Child<Text>(requirement, "Points");
            requirement.GetComponent<RequirementItemView>().uiIcon = Child<Image>(requirement, "Icon");
            requirement.GetComponent<RequirementItemView>().uiCheckmark = Child<Image>(requirement, "Checkmark");
            row.skillRequirementListView.prefabData.itemPrefab = requirement;
            list.prefabData.itemPrefab = item;
        }

        private static void BuildSkillLevelUpPanel()
        {
            var panel = Prefab("Skills/SkillLevelUpPanel", typeof(SkillLevelUpPanel)).GetComponent<SkillLevelUpPanel>();
            panel.message = Child<Text>(panel.gameObject, "Message");
            panel.uiOkButton = Child<Button>(panel.gameObject, "Ok");
            panel.icon = Child<Image>(panel.gameObject, "Icon");
        }

        private static void BuildJobContract()
        {
            var p = Prefab("Work/JobContract", typeof(AnimatorModalView), typeof(JobContractView));
            var view = p.GetComponent<JobContractView>();
            view.jobTitleTxt = Child<Text>(p, "Title");
            view.noReqContainer = Child<UnityEngine.Transform>(p, "NoRequirements").gameObject;
            view.noReqTxt = Child<Text>(view.noReqContainer, "Text");
            view.jobReqContainer = Child<UnityEngine.Transform>(p, "Requirements").gameObject;
            view.jobReqList = Child<JobContractItemReqList>(view.jobReqContainer, "List");
            view.jobTimeContainer = Child<UnityEngine.Transform>(p, "Time").gameObject;
            view.jobTimeTxt = Child<Text>(view.jobTimeContainer, "Text");
            view.startBtn = Child<Button>(p, "Sign");
            view.disabledStartBtn = Child<Button>(p, "SignDisabled");
            var item = new UnityEngine.GameObject("Requirement", typeof(UnityEngine.Animator), typeof(JobContractItemReqView));
            var row = item.GetComponent<JobContractItemReqView>();
            row.isRestrictionMetToggle = Child<Toggle>(item, "Met");
            row.descriptionTxt = Child<Text>(item, "Description");
            row.icon = Child<Image>(item, "Icon");
            view.jobReqList.prefabData.itemPrefab = item;
        }

        private static void BuildJobFinishedPanel()
        {
            var p = Prefab("Work/JobFinishedPanel", typeof(JobFinishedPanel));
            var panel = p.GetComponent<JobFinishedPanel>();
            panel.uiTitle = Child<Text>(p, "Title");
            panel.collectBtn = Child<Button>(p, "Collect");
            panel.noRewardBtn = Child<Button>(p, "NoReward");
            panel.failPanel = Child<UnityEngine.Transform>(p, "Fail").gameObject;
            panel.rewardsBG = Child<UnityEngine.Transform>(p, "RewardsBG").gameObject;
            panel.stars = new List<GoToggle>();
            panel.rewardGos = new List<GoRewardToggle>();
            panel.winParticles = new List<UnityEngine.GameObject>();
            panel.starSnds = new List<UnityEngine.AudioClip> { null, null, null };
            for (int i = 0; i < 3; i++)
            {
                panel.stars.Add(Child<GoToggle>(p, "Star" + i));
                var reward = Child<GoRewardToggle>(p, "Reward" + i);
                reward.rewards = new RewardBoxView[0];
                panel.rewardGos.Add(reward);
            }
        }
    }
}
