/*
 * Records a "dailyGift" event when a daily gift box is opened, reporting the day, the box and how
 * many boxes are open in total. OpenDailyGiftBoxData carries these values plus an optional reward
 * and cost. OpenDailyGiftBoxSignal is the signal type that carries that data.
 */
using DeltaDNA;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
	public class DeltaDNAOpenDailyGiftBoxCommand : DeltaDNABaseCommand
	{
		public DeltaDNAOpenDailyGiftBoxCommand()
		{
		}

		#region Strange Injections

		[Inject]
		public OpenDailyGiftBoxData OpenDailyGiftBoxData { get; set; }

		#endregion

		#region implemented abstract members of Command

		public override void Execute()
		{
			var eventBuilder = new GameEvent("dailyGift");

			eventBuilder.AddParam("dayIndex", this.OpenDailyGiftBoxData.dayIndex)
			.AddParam("boxIndex", this.OpenDailyGiftBoxData.boxIndex)
			.AddParam("totalOpenBoxes", this.OpenDailyGiftBoxData.totalOpenBoxes)
			;

			var rewardProduct = new Product();
			rewardProduct.AddRewards(new List<RewardItemData> { this.OpenDailyGiftBoxData.reward });

			if (this.OpenDailyGiftBoxData.reward != null)
			{
				eventBuilder.AddParam("productsReceived", rewardProduct);
			}

			// A null cost leaves productsSpent out of the event.
			if (this.OpenDailyGiftBoxData.cost != null)
			{
				eventBuilder.AddParam("productsSpent", 
					new Product().AddCosts(new List<CostData> { this.OpenDailyGiftBoxData.cost })); 
			}

			this.RecordEvent(eventBuilder);
		}

		#endregion
	}

	/// <summary>
	/// Plain holder for one box opening; note that the constructor takes dayIndex before boxIndex,
	/// the reverse of the field order.
	/// </summary>
	public class OpenDailyGiftBoxData
	{
		public int boxIndex;
		public int dayIndex;
		public int totalOpenBoxes;
		public RewardItemData reward;
		public CostData cost;

		public OpenDailyGiftBoxData(int dayIndex, int boxIndex, int totalOpenBoxes, RewardItemData reward, CostData cost)
		{
			this.boxIndex = boxIndex;
			this.dayIndex = dayIndex;
			this.totalOpenBoxes = totalOpenBoxes;
			this.reward = reward;
			this.cost = cost;
		}
	}

	/// <summary>
	/// Signal whose single payload is the box-opening data.
	/// </summary>
	public class OpenDailyGiftBoxSignal : strange.extensions.signal.impl.Signal<OpenDailyGiftBoxData>
	{
	}
}
