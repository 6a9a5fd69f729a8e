/*
 * Keeps per-building map state in line with the building config and runs resource sale timers on
 * the Gym and College buildings. ValidateInit drops states whose building no longer has a config
 * and adds a state for each configured building that lacks one. It also runs a one-time,
 * flag-guarded pass that clears restriction locks on all buildings except Gym and College, and
 * saves only when something changed. Sale methods record the start, end and sale id on the
 * building, dispatch a cloned state through the start, stop or collect signal, and save. Readers
 * get clones, except GetByResourceType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl
{
	public class MapStateModel : StateModel<MapStateData>
	{
		[Inject]
		public BuildingConfigModel buildingConfigModel { get; set; }

		[Inject]
		public PlayerStateModel playerStateModel { get; set; }

		[Inject]
		public BuildingSaleTimerStartSignal buildingSaleTimerStartSignal { get; set; }
		[Inject]
		public BuildingSaleTimerStopSignal buildingSaleTimerStopSignal { get; set; }
		[Inject]
		public BuildingCollectSignal buildingCollectSignal { get; set; }

		[Inject]
		public ServerTimeService serverTime { get; set; }

		public MapStateModel() : base()
		{
		}

		protected override bool ValidateInit()
		{
			bool wasChanged = false;
			if (_data == null)
			{
				Logger.LogError(_loggerModule, "VaidateInit: Got no data");
				return false;
			}
			
			// Removals are collected first and applied after the loop, because removing from the
			// list while enumerating it would throw.
			List<BuildingStateData> toRemove = new List<BuildingStateData>();
			foreach (BuildingStateData building in _data.buildingStates)
			{
				var buildingDef = buildingConfigModel.GetConfig(building.id, false);
				if (buildingDef == null)
				{
					Logger.LogWarning(_loggerModule, "Map state contain building that no longer exists in the config file (" + building.id + "). removing it. This may cause a foreign key constraint issues");
					toRemove.Add(building);
				}
			}
			foreach (BuildingStateData building in toRemove)
			{
				_data.buildingStates.Remove(building);
				wasChanged = true;
			}

			// Force all buildings to exist
			foreach (var config in buildingConfigModel.GetAllConfigs())
			{
				if (_data.buildingStates.FirstOrDefault(b => b.id == config.id) != null) continue;

				Logger.Log(_loggerModule, "initiating building state for " + config.id);
				var newBuildingState = new BuildingStateData();
				newBuildingState.id = config.id;
				// A new building is restriction-locked when the player cannot meet its
				// restrictions, and purchase-locked when it has at least one cost.
				newBuildingState.restrictionLock = !playerStateModel.CanPlayerMatchRestrictions(config.restrictions);
				newBuildingState.purchaseLock = (config.costs != null && config.costs.Count > 0);
				// Start equal to end is the no-timer form that EndSale and CollectSale also write.
				newBuildingState.lockStart = "2015-01-01T00:00:00Z";
				newBuildingState.lockEnd = "2015-01-01T00:00:00Z";
				_data.buildingStates.Add(newBuildingState);
				wasChanged = true;
			}

			// Fix bug that all buildings restricted even if they aren't
			if (!playerStateModel.TestAndSetFlag("OneTimeBuildingLockFix_130"))
			{
				foreach (var building in _data.buildingStates)
				{
					if (building.id == "Gym" || building.id == "College") continue;
					building.restrictionLock = false;
				}
				wasChanged = true;
			}

			// Saves only when something changed, and the save result becomes the init result.
			return !wasChanged || Save();
		}

		public IEnumerable<BuildingStateData> GetAllBuildingStates()
		{
			return _data.buildingStates.Select(state => state.Clone() as BuildingStateData);
		}

		public BuildingStateData GetBuildingState(string id)
		{
			var state = _data.buildingStates.FirstOrDefault(s => s.id == id);
			if (state == null) return null;
			return state.Clone() as BuildingStateData;
		}

		public bool StartSaleTimer(ResourceSaleConfigData saleData)
		{
			// "FitnessPoints" maps to Gym and every other sale type to College.
			string buildingId = (saleData.type == "FitnessPoints") ? "Gym" : "College";
			var state = _data.buildingStates.FirstOrDefault(s => s.id == buildingId);
			if (state == null) return false;

			DateTime startTime = serverTime.GetLocalTime();
			// duration is in seconds: 3600 gives an end one hour after the start.
			DateTime endTime = startTime.AddSeconds(saleData.duration);
			state.lockStart = serverTime.ToServerString(startTime);
			state.lockEnd = serverTime.ToServerString(endTime);
			state.lockId = saleData.id;
			buildingSaleTimerStartSignal.Dispatch(state.Clone() as BuildingStateData);
			return Save();
		}

		public bool UnlockBuilding(string buildingId)
		{
			var state = _data.buildingStates.FirstOrDefault(s => s.id == buildingId);
			if (state == null) return false;

			// Collapses any running timer and clears the restriction lock; purchaseLock is left as
			// is.
			state.lockEnd = state.lockStart;
			state.restrictionLock = false;
			Save();
			return false;
		}

		public bool IsBuildingLocked(string buildingId)
		{
			var state = _data.buildingStates.FirstOrDefault(s => s.id == buildingId);
			// An unknown id counts as unlocked, and only restrictionLock is checked.
			if (state == null) return false;
			return state.restrictionLock;
		}

		public bool EndSale(string saleId)
		{
			// Finds the building by the sale id stored in lockId by StartSaleTimer.
			var state = _data.buildingStates.FirstOrDefault(s => s.lockId == saleId);
			if (state == null) return false;

			state.lockEnd = state.lockStart;
			buildingSaleTimerStopSignal.Dispatch(state.Clone() as BuildingStateData);
			return Save();
		}

		public bool CollectSale(string saleId)
		{
			var state = _data.buildingStates.FirstOrDefault(s => s.lockId == saleId);
			if (state == null) return false;

			// The clone is taken before the timer and sale id are cleared, so collect listeners
			// still see them.
			BuildingStateData clone = state.Clone() as BuildingStateData;

			state.lockEnd = state.lockStart;
			state.lockId = string.Empty;

			buildingCollectSignal.Dispatch(clone);
			return Save();
		}

		public BuildingStateData GetByResourceType(string resourceType)
		{
			string buildingId = (resourceType == "FitnessPoints") ? "Gym" : "College";
			// Returns the stored instance itself, so changes to it alter model state without a
			// save.
			return _data.buildingStates.FirstOrDefault(building => building.id == buildingId);
		}
	}
}
