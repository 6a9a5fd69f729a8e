/*
 * Records a "jobActioned" event for a tap on one action button of the current job. Execute finds
 * the action's state in the current job by the button's id and reports the required and performed
 * taps. It then merges the button's click and fill rewards into one product under a "reward"
 * parameter.
 */
using System.Linq;
using DeltaDNA;
using UnityEngine;
using TabTale;

namespace TabTale.CityGirl
{
	internal class DeltaDNAJobActionCommand : DeltaDNABaseCommand
	{
		public DeltaDNAJobActionCommand() {}

		#region Strange Injections

		[Inject]
		public ActionButtonView action {get; set;}

		[Inject]
		public JobStateModel jobStateModel {get; set;}


		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			// Matches by id; the state supplies the tap counts, while the rewards are read from
			// the button itself.
			var actionState = jobStateModel.currentJob.currentActions.FirstOrDefault((item) =>
				item.id == action.id);

			var eventBuilder = new GameEvent("jobActioned")
					.AddParam("jobID", jobStateModel.currentJob.id)
					.AddParam("jobName", jobStateModel.currentJob.GetConfig().name)
					.AddParam("actionID", actionState.id)
					.AddParam("actionName", actionState.GetText())
					.AddParam("actionTapsRequired", actionState.GetClicks())
					.AddParam("actionTapsPerformed", actionState.progress)
					;

			var rewardProducts = new Product();

			if (!action.ClickRewards.IsNullOrEmpty())  
			{
				rewardProducts.AddRewards(action.ClickRewards);
			}

			if (!action.FillRewards.IsNullOrEmpty())
			{
				rewardProducts.AddRewards(action.FillRewards);
			}

			eventBuilder.AddParam("reward", new Params()
				.AddParam("rewardProducts", rewardProducts)
				.AddParam("rewardName", "jobAction")
				);

			RecordEvent(eventBuilder);
		}

		#endregion
	}
}
