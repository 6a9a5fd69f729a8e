/*
 * Acts on the player's current level. Above level 1 it stores a pending LevelUp modal with that
 * level's rewards and queues the modal. From a configured minimum level it sends a rate-us point.
 * In every case it then unlocks level-gated features and dispatches the background bundle signal.
 */
using System.Linq;

	namespace TabTale.CityGirl
	{
		public class LevelUpCommand : OpenDialogCommand
		{
			[Inject] public PlayerStateModel playerStateModel { get; set; }

		[Inject] public RewardConfigModel rewardConfigModel { get; set; }

			[Inject] public EventFeatureStateModel eventFeatureStateModel { get; set; }

			[Inject] public GeneralParameterConfigModel generalParameterConfigModel { get; set; }
			
			[Inject] public RateUsSatisfactionPointSignal rateUsSignal { get; set; }
			
			[Inject] public HandleDynamicBgBundlesLoadSignal handleDynamicBgBundlesLoadSignal { get; set; }
		
			public override void Execute()
			{
				int levelUp = playerStateModel.GetState().level;
				if (levelUp > 1) //don't show at first level
				{
					// The reward key is "Level" plus the number, so level 4 reads the rewards
					// under "Level4".
					playerStateModel.SetPendingDialog("LevelUp/LevelUpModal", 
													  rewardConfigModel.GetReward("Level" + levelUp).ToList());
					this.modalityManager.Add(new TabTale.AppModalHandle("LevelUp/LevelUpModal"));
				}

				// The test is >=, so with the default of 3 a player at level 3 already sends the
				// rate-us point.
				if (levelUp >= generalParameterConfigModel.GetInt("RateUsMinimalLevelForRate", 3))
				{
					rateUsSignal.Dispatch("LevelUp", true);
				} 

				eventFeatureStateModel.UnlockFeaturesByLevel();
				
				handleDynamicBgBundlesLoadSignal.Dispatch();
			}

			
		}
	}
