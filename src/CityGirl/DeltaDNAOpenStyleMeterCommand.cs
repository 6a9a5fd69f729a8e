/*
 * Records a "jobStyleMeter" event from the style meter service. It includes the diamond and
 * job-progress rewards that are set, the final score scaled by 100, and three numbered fields per
 * tweet.
 */
using System.Collections.Generic;
using DeltaDNA;
using System;

namespace TabTale.CityGirl
{
	public class DeltaDNAOpenStyleMeterCommand : DeltaDNABaseCommand
	{
		public DeltaDNAOpenStyleMeterCommand() {}

		#region Strange Injections

		[Inject]
		public StyleMeterService styleMeterService {get; set;}


		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			List<RewardItemData> rewards = new List<RewardItemData>();
			if (styleMeterService.DiamondsReward != null){
				rewards.Add(styleMeterService.DiamondsReward);
			}
			if (styleMeterService.JobProgressReward != null){
				rewards.Add(styleMeterService.JobProgressReward);
			}

			var eventBuilder = new GameEvent("jobStyleMeter")
				.AddReward("StyleMeter", rewards)
					.AddParam("styleMeterScore", Convert.ToInt32(styleMeterService.FinalScore * 100));

			// Numbering starts at 1, so the first tweet fills commentID_1, commentCategory_1 and
			// commentItem_1.
			int commentNumber = 1;
			foreach (var tweet in styleMeterService.GetTweetsData())
			{
				eventBuilder.AddParam("commentID_" + commentNumber, tweet.commentId);
				eventBuilder.AddParam("commentCategory_" + commentNumber, tweet.commentItemCategory);
				eventBuilder.AddParam("commentItem_" + commentNumber, tweet.item);
				commentNumber++;
			}

			RecordEvent(eventBuilder);
		}

		#endregion
	}
}
