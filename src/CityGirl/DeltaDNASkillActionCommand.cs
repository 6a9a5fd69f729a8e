/*
 * Records a skillActioned analytics event for one action of the current skill. The action is found
 * by id among the skill's current actions and reported with its taps required, taps performed and
 * cost.
 */
using System.Linq;
using System.Collections.Generic;
using strange.extensions.injector.api;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNASkillActionCommand: DeltaDNABaseSkillCommand
	{
		[Inject]
		public string actionId { get; set;}

		public DeltaDNASkillActionCommand()
		{
		}

		public override void Execute ()
		{
			// FirstOrDefault gives null when no action matches, and RecordEnergyAction then throws
			// on actionData.id.
			ActionButtonStateData actionData = skillData.currentActions.FirstOrDefault(item => item.id == actionId);
			RecordEnergyAction(actionData);
		}

		private void RecordEnergyAction(ActionButtonStateData actionData)
		{
			GameEvent eventBuilder = CreateBasicSkillEventsBuilder("skillActioned");
			
			eventBuilder.AddParam("actionID", actionData.id);	
			eventBuilder.AddParam("actionName", actionData.GetText());
			eventBuilder.AddParam("actionTapsRequired", actionData.GetClicks());
			eventBuilder.AddParam("actionTapsPerformed", actionData.progress);
			eventBuilder.AddParam("spentType", actionData.GetActionButtonType());
			eventBuilder.AddParam("productsSpent", new Product().AddCosts(new List<CostData>{actionData.GetCost()}));
			
			// The reward product stays empty; only the reward name skillAction identifies the
			// reward.
			Product rewardProducts = new Product();
			
			eventBuilder.AddParam("reward", new Params().AddParam("rewardProducts", rewardProducts).AddParam("rewardName", "skillAction"));
			RecordEvent(eventBuilder);
		}
	}
}
