/*
 * Declares the job signals and a persisted "lookupState" record that summarizes the player: client
 * version, last-played server time, level, player id and how many outfit items they own. The model
 * rebuilds the whole record when the first scene after login starts. After that it keeps level and
 * outfit count current from the level-up and outfit-added signals, and saves after each change.
 */
using System.Linq;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class JobActivatedSignal : Signal<string> {}
	public class JobStartedSignal : Signal<JobData> {}
	public class ExtendJobResponseSignal : Signal<JobData> {}
	public class JobEndSignal : Signal<JobData> {}
	public class JobLeftSignal : Signal<JobData> {}
	public class JobActionSignal : Signal<ActionButtonView> {}

	[System.Serializable]
	public class LookupStateData : IStateData 
	{
		public double clientVersion;

		public string lastPlayed;

		public int level;

		public string playerId;

		public int outfitItemsCount;

		public LookupStateData() : base() {}

		public string GetStateName()
		{
			return "lookupState";
		}

		public string ToLogString()
		{
			return "{ clientVersion=" + clientVersion + " lastPlayed=" + lastPlayed + " level=" + level +
					" playerId=" + playerId + " outfitItemsCount=" + outfitItemsCount + " }";
		}

		/// <summary>
		/// Copies all five fields into a new instance, so changing the copy leaves the model's
		/// record unchanged.
		/// </summary>
		public IStateData Clone()
		{
			LookupStateData ret = new LookupStateData();
			ret.clientVersion = this.clientVersion;
			ret.lastPlayed = this.lastPlayed;
			ret.level = this.level;
			ret.outfitItemsCount = this.outfitItemsCount;
			ret.playerId = this.playerId;
			return ret;
		}
	}
	
	public class LookupStateModel : StateModel<LookupStateData>
	{
		public LookupStateModel() : base()
		{}

		[Inject]
		public UpdateLevelSignal updateLevelSignal { get; set; }

		[Inject]
		public PlayerStateModel playerStateModel { get; set; }

		[Inject]
		public ServerTimeService serverTimeService { get; set; }

		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }

		[Inject]
		public FirstSceneAfterLoginSignal firstSceneStartedSignal { get; set; }

		[Inject]
		public InventoryOutfitItemAddedSignal inventoryOutfitItemAddedSignal { get; set; }

		protected override bool ValidateInit()
		{
			return true;
		}

		private void RefreshData()
		{
            double clientVersion = -1;
            double.TryParse (VersionInfo.current.ToString(), out clientVersion);
			_data.clientVersion = clientVersion;
			_data.level = playerStateModel.GetState().level;
			// lastPlayed is written only here, so it holds the server time of the latest
			// first-scene-after-login refresh.
			_data.lastPlayed = serverTimeService.GetAsServerString();
			string playerId = PlayerId.Get("0");
			// Counts only items in ValidItems whose owner equals the current player id, and stores
			// that id next to the count for later recounts.
			_data.outfitItemsCount = inventoryStateModel.ValidItems.Count(item => item.owner == playerId);
			_data.playerId = playerId;
			Save();
		}
		
		protected override void AddListeners()
		{
			base.AddListeners();
			updateLevelSignal.AddListener(OnUpdateLevel);
			firstSceneStartedSignal.AddListener(OnFirstSceneLoaded);
			inventoryOutfitItemAddedSignal.AddListener (OnInventoryItemAdded);
		}

		void OnInventoryItemAdded (InventoryItemData data)
		{
			// Recounts with the stored _data.playerId rather than calling PlayerId.Get again, so
			// it matches the owner last set by RefreshData or loaded with the state.
			_data.outfitItemsCount = inventoryStateModel.ValidItems.Count(item => item.owner == _data.playerId);
			Save ();
		}
		
		void OnFirstSceneLoaded()
		{
			RefreshData();
		}
		
		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			updateLevelSignal.RemoveListener(OnUpdateLevel);
			firstSceneStartedSignal.RemoveListener(OnFirstSceneLoaded);
		}
		
		/// <summary>
		/// Only the level is taken from the signal; energyRewarded does not affect this record.
		/// </summary>
		void OnUpdateLevel(PlayerStateData playerStateData, int energyRewarded)
		{
			_data.level = playerStateData.level;
			Save();
		}
	}
}
