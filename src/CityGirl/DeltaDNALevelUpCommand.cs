/*
 * Records a "levelUp" event for the player's new level. It includes the energy cap from that
 * level's config, the current scene, the level of each of four skills and the reward configured
 * for the level. The reward is looked up under "Level" followed by the level number and is wrapped
 * with the name "levelUp".
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	public class DeltaDNALevelUpCommand : DeltaDNABaseCommand
	{
		public DeltaDNALevelUpCommand() 
		{
		}
		
		[Inject]
		public PlayerStateData playerStateData {get; set;}
		
		[Inject]
		public int energyRewarded {get; set;}
		
		[Inject]
		public RankConfigModel rankConfigModel {get; set;}
		
		[Inject]
		public LevelConfigModel levelConfigModel {get; set;}
		
		[Inject]
		public TabTale.SceneManager.ISceneManager sceneManager {get; set;}

		[Inject]
		public SkillStateModel skillStateModel {get; set;}

		[Inject]
		public RewardConfigModel rewardConfigModel {get; set;}


		private void AddRewards(DeltaDNA.GameEvent eventBuilder)
		{}
		
		public override void Execute()
		{
			int maxEnergy = levelConfigModel.GetLevelConfig(playerStateData.level).maxEnergy;
			
			var eventBuilder = new DeltaDNA.GameEvent("levelUp")
				.AddParam("levelUpName", "level" + playerStateData.level)
					.AddParam("energyMax", maxEnergy)
					.AddParam("sceneLocation", sceneManager.CurrentScene)
					.AddParam("skillLevelFitness", skillStateModel.GetLevelOfSkill("Fitness"))
						.AddParam("skillLevelDance", skillStateModel.GetLevelOfSkill("Dancing"))
						.AddParam("skillLevelCreativity", skillStateModel.GetLevelOfSkill("Creativity"))
						.AddParam("skillLevelPerforming", skillStateModel.GetLevelOfSkill("Performing"))
					;



			var rewardProducts = new DeltaDNA.Product();
			// For level 7 the reward id is "Level7"; if the list is empty, the reward product goes
			// out with no items.
			List<RewardItemData> rewards = rewardConfigModel.GetReward("Level" + playerStateData.level).ToList();
			if (!rewards.IsNullOrEmpty())
			{
				rewardProducts.AddRewards(rewards);
			}

			eventBuilder.AddParam("reward", new DeltaDNA.Params()
				.AddParam("rewardProducts", rewardProducts)
				.AddParam("rewardName", "levelUp")
				);
			
			RecordEvent(eventBuilder);
		}
	}
}
