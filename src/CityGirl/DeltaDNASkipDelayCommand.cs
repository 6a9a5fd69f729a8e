/*
 * Records a skipDelayTimer analytics event. SkipDelayExtraData, defined below, carries the timer
 * length in minutes, the type and id of what was delayed, and the single cost paid.
 */
using System.Collections.Generic;
using strange.extensions.injector.api;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNASkipDelayCommand: DeltaDNABaseCommand
	{
		[Inject]
		public SkipDelayExtraData SkipDelayExtraData { get; set;}

		public DeltaDNASkipDelayCommand()
		{
		}

		public override void Execute ()
		{
			GameEvent eventBuilder = new GameEvent("skipDelayTimer");
			
			eventBuilder.AddParam("delayTimer", SkipDelayExtraData.delayTimerInMintues);	
			eventBuilder.AddParam("delayTimerType", SkipDelayExtraData.dataType);
			eventBuilder.AddParam("delayTimerTypeID", SkipDelayExtraData.dataId);
			// The one cost is wrapped in a one-element list for AddCosts.
			eventBuilder.AddParam("productsSpent", new Product().AddCosts(new List<CostData>{SkipDelayExtraData.cost}));
			RecordEvent(eventBuilder);
		}
	}

	/// <summary>
	/// A plain holder whose constructor copies all four values unchanged.
	/// </summary>
	public class SkipDelayExtraData
	{
		public int delayTimerInMintues;
		public string dataType;
		public string dataId;
		public CostData cost;

		public SkipDelayExtraData(int delayTimerInMintues, string dataType, string dataId, CostData cost)
		{	
			this.delayTimerInMintues = delayTimerInMintues;	
			this.dataType = dataType;
			this.dataId = dataId;
			this.cost = cost;			
		}		
	}
}
