/*
 * Owns the player's persistent state and applies the progression rules to it: xp and level-ups,
 * followers and rank, energy spending and time-based regeneration, party slots, restrictions,
 * pending dialogs and string flags. Most mutators change _data, dispatch an injected signal with a
 * clone of the state, and call Save. Energy regenerates one point per configured interval.
 * RecalculateEnergy credits the time that has already passed on init and on resume. A Timer
 * component then fires OnTimerComplete for each further point while energy is below the level's
 * maximum. Flags also hold PlayerPrefs values, version markers and a delta on/off choice.
 */
namespace TabTale.CityGirl
{
	using UnityEngine;
	using System;
	using strange.extensions.signal.impl;
	using System.Linq;
	using System.Collections.Generic;
	using PurchaseResult = TabTale.PurchaseIAPResultCode;

	public class PlayerStateModel : StateModel<PlayerStateData>
	{
		/// <summary>
		/// Keys for reading sync info from the data layer; branchInfoKey is also used as a
		/// PlayerPrefs key.
		/// </summary>
		public const string commitInfoKey = "commitInfo";
        public const string argsInfoKey = "argsInfo";
        public const string branchInfoKey = "branchInfo";

		/// <summary>
		/// Fires once per regenerated energy point; it is created in ValidateInit and stopped on
		/// pause and when energy passes the maximum.
		/// </summary>
		private Timer _timer;

		/// <summary>
		/// Seconds per regenerated energy point, read from config with a default of 45.
		/// </summary>
		private int _energyRegenerationTime;

		[Inject]
		public GeneralParameterConfigModel generalParameterConfig { get; set; }

		[Inject]
		public LevelConfigModel levelConfig { get; set; }

		[Inject]
		public RankConfigModel rankConfig { get; set; }

		[Inject]
		public UpdateLevelSignal updateLevelSignal { get; set; }

		[Inject]
		public UpdateXpSignal updateXpSignal { get; set; }

		[Inject]
		public UpdateFollowersSignal updateFollowersSignal { get; set; }

		[Inject]
		public RankUpSignal rankUpSignal { get; set; }

		[Inject]
		public UpdateEnergySignal updateEnergySignal { get; set; }

		[Inject]
		public PurchaseSlotResponseSignal purchaseSlotResponseSignal { get; set; }

		[Inject]
		public ServerTimeService serverTime { get; set; }

		[Inject]
		public PurchaseIAPSignal purchaseIAPSignal { get; set; }

		[Inject]
		public SyncTimeSignal syncTimeSignal { get; set; }

		protected override bool ValidateInit()
		{	
			if (_data.flags == null)
			{
				_data.flags = new List<string>();
			}

			_timer = ComponentUtils.CreateComponentObject<Timer>(true, string.Empty);
			_timer.OnCompleteEvent += OnTimerComplete;

			// Levels start at 1, so an unset level of 0 is raised to 1.
			if (_data.level == 0)
			{
				_data.level = 1;
			}

			// With no followers, rank is forced back to 0 to match.
			if (_data.followers == 0)
			{
				_data.rank = 0;
			}

			if (_data.pendingDialogReward == null)
			{
				_data.pendingDialogReward = new List<RewardItemData>();
			}

			// Each call moves one PlayerPrefs key into the flags and reports whether it did. The
			// non-short-circuit | makes every call run even after one returns true.
			bool dirty = SetPlayerPrefIntoFlag("HudEnergy");
			dirty = dirty | SetPlayerPrefIntoFlag("HudCash");
			dirty = dirty | SetPlayerPrefIntoFlag("HudXp");
			dirty = dirty | SetPlayerPrefIntoFlag("HudDiamonds");
			dirty = dirty | SetPlayerPrefIntoFlag("OneTimeBuildingLockFix_130");

			// TestAndSetFlag returns false when it has to add the flag, so a client or server
			// version not seen before marks the state dirty. TestAndSetFlag also saves on its own.
			string LastClientAppFlag = "Client_" + VersionInfo.current;
			string LastServerAppFlag = "Server_" + VersionInfo.server;

			dirty = dirty | !TestAndSetFlag(LastClientAppFlag);
			dirty = dirty | !TestAndSetFlag(LastServerAppFlag);

			if (dirty)
			{
				Save();
			}

			_energyRegenerationTime = generalParameterConfig.GetInt("EnergyRegenerationTime", 45);

			// This must come after the interval is read, because RecalculateEnergy divides elapsed
			// seconds by it.
			RecalculateEnergy();

			string lastCommit = _dal.LoadSyncInfo(PlayerStateModel.commitInfoKey);
			string argsUsed = _dal.LoadSyncInfo(PlayerStateModel.argsInfoKey);

			// The commit string itself becomes a flag.
			if (!lastCommit.IsNullOrEmpty()) 
			{
				SetFlag(lastCommit);
			}

			if (!argsUsed.IsNullOrEmpty()) 
			{
				SetFlag("ArgsInfo: " + argsUsed);
			}

			string lastBranch = _dal.LoadSyncInfo(PlayerStateModel.branchInfoKey);

			// Unlike the two checks above, this one also stores an empty branch string.
			if (lastBranch != null) 
			{
				PlayerPrefs.SetString(PlayerStateModel.branchInfoKey, lastBranch);
				SetFlag("BranchInfo: " + lastBranch);
			}

			UpdateDeltaFlags();

			return true;
		}

		protected override void AddListeners()
		{
			base.AddListeners();

			// A pause stops the energy timer, a successful IAP purchase sets the PayingUser flag,
			// and a time sync adds play seconds.
			GameApplication.Instance.Events.Paused += OnPause;

			purchaseIAPSignal.AddListener(HandleOnPurchasedEvent);
			syncTimeSignal.AddListener(AddSecondsToPlayerTime);
		}

		protected override void RemoveListeners()
		{
			base.RemoveListeners ();

			GameApplication.Instance.Events.Paused -= OnPause;

			purchaseIAPSignal.RemoveListener(HandleOnPurchasedEvent);
			syncTimeSignal.RemoveListener(AddSecondsToPlayerTime);
		}

		public bool SetName(string name)
		{			
			_data.name = name;
			return Save();
		}

		/// <summary>
		/// Reconciles the delta on/off choice between the flags and the value saved by
		/// CityGirlDeltaDNAProvider. An existing flag wins and is written out, and DeltaTrue is
		/// checked first if both flags exist. Otherwise the saved value becomes a flag. With
		/// neither, both sides default to true.
		/// </summary>
		private void UpdateDeltaFlags()
        {
			bool activeTrue = TestFlag("DeltaTrue");
			bool activeFalse = TestFlag("DeltaFalse");

			if (activeTrue)
			{
				CityGirlDeltaDNAProvider.SaveDeltaActiveData("True");
			}
			else if(activeFalse)
			{
				CityGirlDeltaDNAProvider.SaveDeltaActiveData("False");
			}
			else
			{
				string type = CityGirlDeltaDNAProvider.LoadDeltaActiveData();

				if(type == "True")
				{
					SetFlag("DeltaTrue");
				}
				else if(type == "False")
				{
					SetFlag("DeltaFalse");
				}
				else
				{
					SetFlag("DeltaTrue");

					CityGirlDeltaDNAProvider.SaveDeltaActiveData("True");
				}
			}
		}

		protected override void OnResumeSync()
		{
			// Credits the energy that accrued while the app was paused.
			RecalculateEnergy();
		}

		private void OnPause()
		{
			// After this, the timer restarts only through StartRegenerateEnergy, for example from
			// RecalculateEnergy.
			_timer.StopTimer();
		}

		public bool CanPlayerAffordEnergy(int energyAmount)
		{
			return (_data.energy >= energyAmount); 
		}

		public void AddSecondsToPlayerTime(float seconds)
		{
			
			// Math.Round uses banker's rounding, so 2.5 adds 2 and 3.5 adds 4; a call under half a
			// second adds nothing.
			_data.totalSecondsGamePlayed += (int)Math.Round(seconds);
			Save();
		}

		/// <summary>
		/// Credits the whole intervals that have passed since energyTime. It then moves energyTime
		/// forward but keeps the leftover part of an interval. With a 45 s interval and 100 s
		/// elapsed, 2 points are given and energyTime becomes now minus 10 s, so the timer is set
		/// for the 35 s still to go.
		/// </summary>
		public void RecalculateEnergy()
		{
            int maxEnergy = levelConfig.GetLevelConfig(_data.level).maxEnergy;

			if (_data.energy < maxEnergy)
			{
                DateTime energyTime = ServerTimeService.ToLocal(_data.energyTime);

				TimeSpan timePassedFromLastUpdate = serverTime.GetLocalTime() - energyTime;

				int energyToGive = (int)(timePassedFromLastUpdate.TotalSeconds / _energyRegenerationTime);
				int remainingSeconds = (int)(timePassedFromLastUpdate.TotalSeconds % _energyRegenerationTime);

				if (energyToGive > 0)
				{
					GiveEnergy(energyToGive);
				}

				// If GiveEnergy reached the maximum, the timestamp is left alone and no timer is
				// started.
				if (_data.energy < maxEnergy)
				{
					DateTime remainingTime = serverTime.GetLocalTime();
					remainingTime = remainingTime.AddSeconds(-remainingSeconds);

					_data.energyTime = serverTime.ToServerString(remainingTime);
                       
					Save();

					StartRegenerateEnergy();
				}
			} 
		}

		public int LoseFollowersByRatio(float lostFollowersRatio)
		{
			// The product is truncated toward zero, so 15 followers at ratio 0.1 lose 1.
			int followersToLose = (int)(_data.followers * lostFollowersRatio);

			return LoseFollowers(followersToLose);
		}

		/// <summary>
		/// Tries to lose given amount of followers. The actual amount removed might be smaller than the request: a minimum allowed amount of followers is getting read from the
		/// general parameters as "MinFollowers" entry (usually 0).
		/// </summary>
		/// <returns>The followers amount lost.</returns>
		/// <param name="followersToLose">Followers to lose.</param>
		/// <param name="ignoreMinFollowersAllowed">Ignore minimum followers allowed.</param>
		public int LoseFollowers(int followersToLose, bool ignoreMinFollowersAllowed = false)
		{		
			int minFollowers = generalParameterConfig.GetInt("MinFollowers", 0);

			// Below the minimum, nothing is lost unless the override is set. Otherwise followers
			// are floored at the minimum: with 10 followers, a minimum of 5 and a request of 8,
			// the count becomes 5 and 5 is returned.
			if (!ignoreMinFollowersAllowed && _data.followers < minFollowers)
			{
				return 0;
			}			

			int newFollowers = Mathf.Max(minFollowers, _data.followers - followersToLose);
			int lostFollowersActual = _data.followers - newFollowers;

			_data.followers = newFollowers;

			var data = (PlayerStateData)_data.Clone();

			// The signal goes out before Save, so listeners see the new count even when the save
			// fails and 0 is returned.
			updateFollowersSignal.Dispatch(data);

			bool result = Save();

			if (!result)
			{
				Logger.LogError ("Lose followers save failed!");
				return 0;
			}

			return lostFollowersActual;
		}

		public bool AddFollowers(int addition)
		{
			_data.followers += addition;

			bool rankUp = false;

			// Rank rises at most one step per call, and only for a positive addition below the max
			// rank. An addition that passes several thresholds moves one rank, and a negative
			// addition never lowers rank.
			if (addition > 0 && _data.rank < rankConfig.GetMaxRank())
			{
				RankConfigData nextRank = rankConfig.GetRankConfig(_data.rank + 1);

				if (nextRank == null)
				{
					Logger.LogWarning(_loggerModule, "Next rank not found");
				}
				else
				{
					if (_data.followers >= nextRank.followers)
					{
						++_data.rank;
						rankUp = true;
					}
				}					
			}

			var data = (PlayerStateData)_data.Clone();
			updateFollowersSignal.Dispatch(data);

			// The followers signal is sent first, then rank-up, and Save runs last.
			if (rankUp)
			{
				rankUpSignal.Dispatch(_data.rank);
			}

			return Save();
		}

		public void ResetFollowers()
		{
			// Changes memory only; nothing is saved or dispatched here.
			_data.followers = 0;
			_data.rank = 0;
		}

		public bool GiveXp(int value)
		{
			// The compound assignment writes _data.xp before SetXp runs, so the total stays
			// increased even if SetXp returns false.
			int newXp = _data.xp += value;
			return SetXp(newXp);
		}

		/// <summary>
		/// xpToNext is compared with total xp, so it works as a cumulative threshold. Crossing it
		/// moves up one level. If the total also reaches the next level's threshold, xp is capped
		/// one below it: with thresholds of 100 at level 2 and 250 at level 3, 300 xp gives level 3
		/// with 249 xp. _data.xp is written only on a level-up, and no level-up happens at the max
		/// level.
		/// </summary>
		public bool SetXp(int newXp)
		{
			int addedEnergy = 0;
			int currentLevelXpToNext = levelConfig.GetLevelConfig(_data.level).xpToNext;

			bool levelup = false;

			if (newXp >= currentLevelXpToNext)
			{
				var nextLevel = levelConfig.GetLevelConfig(_data.level + 1);

				if (nextLevel == null)
				{
					Logger.LogWarning(_loggerModule, "Next level not found - GiveXp() canceled");
					return false;
				}

				if (newXp >= nextLevel.xpToNext)
				{
					Logger.LogWarning(_loggerModule, "GiveXp() enough xp for more then one level (debug?) => limitting to max xp of next level");
					newXp = nextLevel.xpToNext - 1;
				}

				if (_data.level < levelConfig.GetMaxLevel())
				{
					++_data.level;
					_data.xp = newXp;

					levelup = true;

					int maxEnergy = levelConfig.GetLevelConfig(_data.level).maxEnergy;
					// On a level-up, energy refills to the new level's maximum. addedEnergy is the
					// size of that refill, or 0 if energy was already at or above it.
					addedEnergy = maxEnergy - _data.energy <= 0 ? 0 : maxEnergy - _data.energy;
					if (_data.energy < maxEnergy)
					{
						_data.energy = maxEnergy;
					}
				}
			}

			var data = (PlayerStateData)_data.Clone();

			if (levelup)
			{
				updateLevelSignal.Dispatch(data, addedEnergy);
				updateEnergySignal.Dispatch(data);
			}
			else
			{
				updateXpSignal.Dispatch(data);
			}

			return Save();
		}

        public bool DebugSetLevel(int level, bool preventSignals = false)
        {
			// Clamps to 1..max level, sets xp to that level's start xp and fills energy.
			// preventSignals skips all three dispatches but not the save.
			int clampedSetLevel = level;
			if (clampedSetLevel > levelConfig.GetMaxLevel())
			{
				clampedSetLevel = levelConfig.GetMaxLevel();
			}
			if (clampedSetLevel < 1)
			{
				clampedSetLevel = 1;
			}

			int cappedXp = levelConfig.GetLevelStartXp(clampedSetLevel);

			_data.level = clampedSetLevel;
			_data.xp = cappedXp;

			_data.energy = levelConfig.GetLevelConfig(_data.level).maxEnergy;

			if (updateLevelSignal != null && !preventSignals)
			{
				updateLevelSignal.Dispatch(_data.Clone() as PlayerStateData, 0);
			}
			if(updateXpSignal != null && !preventSignals)
			{
				updateXpSignal.Dispatch(_data.Clone() as PlayerStateData);
			}
			if (updateEnergySignal != null && !preventSignals)
			{
				updateEnergySignal.Dispatch(_data.Clone() as PlayerStateData);
			}

			return Save();
		}

		public bool DebugSetRank(int rank)
		{			
			int followers = 0;

			// Clamps to 1..max rank and sets followers to exactly that rank's threshold.
			int clampedSetRank = rank;
			if (clampedSetRank > rankConfig.GetMaxRank())
			{
				clampedSetRank = rankConfig.GetMaxRank();
			}
			if (clampedSetRank < 1)
			{
				clampedSetRank = 1;
			}
			followers = rankConfig.GetRankConfig(clampedSetRank).followers;
			_data.rank = clampedSetRank;

			_data.followers = followers;		
			updateFollowersSignal.Dispatch(_data.Clone() as PlayerStateData);
			rankUpSignal.Dispatch(_data.rank);			

			return Save();
		}

		public bool DebugDecreaseXp(int xp)
		{
			int minLevelXp = levelConfig.GetLevelStartXp(_data.level);

			// Sets xp to the given value rather than subtracting it, and floors it at the current
			// level's start xp.
			int newXp = xp;

			if (newXp < minLevelXp)
			{
				Logger.LogWarning(_loggerModule, "Debug decrease xp - lowering xp to minimum xp of the level only (to reduce level - use the reduce level buttons).");
				newXp = minLevelXp;
			}

			_data.xp = newXp;
			updateXpSignal.Dispatch(_data.Clone() as PlayerStateData);

			return Save();
		}

		public bool UseEnergy(int value)
		{
			if (value > _data.energy)
			{
				Logger.LogWarning(_loggerModule, "UseEnergy: Blocked attempt to reduce energy below zero.");
				return false;
			}

			int previousEnergyAmount = _data.energy;

			_data.energy -= value;

            int maxEnergy = levelConfig.GetLevelConfig(_data.level).maxEnergy;
            // The regeneration clock restarts only when spending takes energy from at or above max
            // to below it. If energy was already below max, the running timestamp and timer are
            // kept.
            if (previousEnergyAmount >= maxEnergy && _data.energy < maxEnergy)
			{	
				_data.energyTime = serverTime.GetAsServerString();
				StartRegenerateEnergy();
			}

			bool result = Save();

			updateEnergySignal.Dispatch(_data.Clone() as PlayerStateData);

			return result;
		}

		public int MaxEnergyToGive()
		{
			// Can be negative when energy went above max through allowAboveMax.
			int max = levelConfig.GetLevelConfig (_data.level).maxEnergy;
			return max - _data.energy;
		}

		public bool GiveEnergy(int value, bool allowAboveMax = false)
		{	
            int maxEnergy = levelConfig.GetLevelConfig(_data.level).maxEnergy;

			// Without allowAboveMax, a call at or above max returns true and changes nothing.
			// Otherwise the value is added and capped at max, so with max 20 and energy 18, giving
			// 5 ends at 20.
			if (!allowAboveMax && _data.energy >= maxEnergy)
			{
				// this may happen in cases where it is hard to test if energy not yet maxed (because experience was given rapidly or timers work in bg)
				return true;
			} 

			_data.energy += value;

			if (_data.energy > maxEnergy)
			{
				if (!allowAboveMax)
				{
				_data.energy = maxEnergy;
				}

				// Any overflow past max stops the timer, even when the overflow is kept; landing
				// exactly on max leaves it running.
				_timer.StopTimer();
			}

			bool result = Save();

			updateEnergySignal.Dispatch(_data.Clone() as PlayerStateData);

			return result;
		}

		public bool IsFullEnergy()
		{
            int maxEnergy = levelConfig.GetLevelConfig(_data.level).maxEnergy;
			return _data.energy >= maxEnergy;
		}

		public void StartRegenerateEnergy()
		{
			int maxEnergy = levelConfig.GetLevelConfig(_data.level).maxEnergy;

			// At max there is nothing to regenerate, so the timer is not started.
			if (_data.energy == maxEnergy) return;
		
			// The wait is energyTime plus one interval minus now, so a timestamp already partly
			// elapsed shortens it.
			TimeSpan remainingTime = GetTimeSpanToNextEnergy();
			_timer.StopTimer();
			_timer.StartTimer(Convert.ToSingle(remainingTime.TotalSeconds));
		}

		private void OnTimerComplete()
		{
			// One point per tick. energyTime is then reset to now, so the next wait is a full
			// interval.
			GiveEnergy(1);

			_data.energyTime = serverTime.GetAsServerString();

            int maxEnergy = levelConfig.GetLevelConfig(_data.level).maxEnergy;

			if (_data.energy < maxEnergy)
			{
				StartRegenerateEnergy();
			}

			Save();
		}

		public bool AddPartySlot()
		{
			// The cap defaults to 1 slot when the config has no MaxPartySlots.
			if (_data.partySlots >= generalParameterConfig.GetInt("MaxPartySlots", 1))
			{
				return false;
			}

			_data.partySlots++;

			return Save();
		}

		public bool CanPlayerMatchRestrictions(List<RestrictionData> restrictions)
		{
			// A null or empty list passes. Otherwise the first unmet restriction fails the check:
			// Level is a minimum level, MaxLevel a maximum level and Rank a minimum rank. Other
			// types are ignored.
			if (restrictions == null || restrictions.Count == 0)
			{
				return true;
			}

			foreach (RestrictionData restriction in restrictions)
			{
				if (restriction.type == "Level" && restriction.value > _data.level)
				{
					return false;
				}

				if (restriction.type == "MaxLevel" && restriction.value < _data.level)
				{
					return false;
				}

				if (restriction.type == "Rank" && restriction.value > _data.rank)
				{
					return false;
				}
			}
			return true;
		}

		public bool CanPlayerMatchRestriction(RestrictionData restriction)
		{
			// Same rules as the list version for a single restriction; null passes.
			if (restriction == null)
			{
				return true;
			}

			if (restriction.type == "Level" && restriction.value > _data.level)
			{
				return false;
			}

			if (restriction.type == "MaxLevel" && restriction.value < _data.level)
			{
				return false;
			}

			if (restriction.type == "Rank" && restriction.value > _data.rank)
			{
				return false;
			}

			return true;
		}

		public bool CanPlayerMatchRestriction(List<RestrictionData> restrictions, string type)
		{
			if (restrictions == null || restrictions.Count == 0)
			{
				return true;
			}
            
			// Same checks as CanPlayerMatchRestrictions, applied only to restrictions of the given
			// type.
			foreach (var restriction in restrictions)
			{
				if (type != restriction.type)
				{
					continue;
				}

				if (restriction.type == "Level" && restriction.value > _data.level)
				{
					return false;
				}

				if (restriction.type == "MaxLevel" && restriction.value < _data.level)
				{
					return false;
				}

				if (restriction.type == "Rank" && restriction.value > _data.rank)
				{
					return false;
				}
			}
			return true;
		}
        
		public bool CanPlayerLevelMatchLevelRestriction(List<RestrictionData> restrictions)
		{
			if (restrictions == null)
			{
				return true;
			}
            
			// Only the first Level entry decides; later Level entries are never looked at.
			foreach (RestrictionData restriction in restrictions)
			{
				if (restriction.type == "Level")
				{
					return _data.level >= restriction.value;
				}
			}
            
			return true;
		}
        
        public bool CanPlayerRankMatchRankRestriction(List<RestrictionData> restrictions)
		{
			if (restrictions == null)
			{
				return true;
			}
            
			// Only the first Rank entry decides; later Rank entries are never looked at.
			foreach (RestrictionData restriction in restrictions)
			{
				if (restriction.type == "Rank")
				{
					return _data.rank >= restriction.value;
				}
			}
            
			return true; 
		}
        
		//Finds the first failed restriction condition and return it
		public RestrictionData GetLimitingRestriction(List<RestrictionData> restrictions)
		{
			// A null list gives null, the same as a fully met one. An unmet Rank is returned
			// before an unmet Level, and MaxLevel is not considered.
			if (restrictions == null)
			{
				return null;
			}

			RestrictionData failedRestriction = null;

			//start with getting the rank restriction
			failedRestriction = restrictions.FirstOrDefault(res => res.type == "Rank" && res.value > _data.rank);

			//if the rank restriction is met, return the failed level restriction
			if (failedRestriction == null)
			{
				failedRestriction = restrictions.FirstOrDefault(res => res.type == "Level" && res.value > _data.level);
			}

			return failedRestriction;
		}

		public bool ClearPendingDialog()
		{
			_data.pendingDialog = string.Empty;
			_data.pendingDialogReward.Clear();

			return Save();
		}

		public bool SetPendingDialog(string dialog, List<RewardItemData> items = null)
		{
			_data.pendingDialog = dialog;

			// The old list is cleared first. When items are given, the state then holds the
			// caller's list object itself; with null, the emptied list stays.
			_data.pendingDialogReward.Clear();

			if (items != null)
			{
				_data.pendingDialogReward = items;
			}

			return Save();
		}

		public bool HasPendingDialog()
		{
			return !string.IsNullOrEmpty(_data.pendingDialog);
		}     

		public DateTime GetFullEnergyDate()
		{
			DateTime timePassed = ServerTimeService.ToLocal(_data.energyTime);
            int maxEnergy = levelConfig.GetLevelConfig(_data.level).maxEnergy;
			// One full interval is added per missing point, counted from energyTime: 3 missing
			// points at 45 s gives energyTime plus 135 s.
			double remainingSeconds = (maxEnergy - _data.energy) * _energyRegenerationTime;

			timePassed = timePassed.AddSeconds(remainingSeconds);

			return timePassed;
		}

		public string GetName()
		{
			return _data.name;
		}

		public DateTime GetNextEnergyTime()
		{
			// The next point is due one interval after the last regeneration timestamp.
			return ServerTimeService.ToLocal(_data.energyTime).AddSeconds(_energyRegenerationTime);
		}

		public TimeSpan GetTimeSpanToNextEnergy()
		{
			DateTime endOfPeriod = GetNextEnergyTime();

			return endOfPeriod - serverTime.GetLocalTime();
		}

		private void HandleOnPurchasedEvent(PurchaseIAPResult result)
		{
			if (result.result == PurchaseResult.Success)
			{
				SetPayingUserFlag();
			} 
		}

		public bool IsPayingUser()
		{
			return TestFlag("PayingUser");
		}

		public void SetPayingUserFlag()
		{
			SetFlag("PayingUser");
		}

		public String GetBranch()
		{
			return GetFlag(PlayerStateModel.branchInfoKey);
		}

		public bool TestFlag(string flag)
		{
			return _data.flags.Contains(flag);
		}

		private string GetFlag(string flag)
		{
			return _data.flags.FirstOrDefault(item => item == flag);
		}

		public void SetFlag(string flag)
		{
			// Duplicates are skipped, and Save runs only when the flag is new.
			if (!_data.flags.Contains(flag))
			{
				_data.flags.Add(flag);
				Save();
			}
		}

		public bool TestAndSetFlag(string flag)
		{
			// Returns whether the flag was already present; when it wasn't, the flag is added and
			// saved.
			if (_data.flags.Contains(flag)) { return true; }

			_data.flags.Add(flag);
			Save();
			return false;
		}

		public void DebugRemoveFlag(string flag)
		{
			if (_data.flags.Contains(flag))
			{
				_data.flags.Remove(flag);
				Save();
			}
		}

		// usefull to put PlayerPrefs into playerState flags for syncing
		public bool SetPlayerPrefIntoFlag(string flag)
		{
			// Only the presence of the PlayerPrefs key matters, not its value. The key is deleted
			// once it becomes a flag. Nothing is saved here, so on a true result the caller must
			// save.
			if (TestFlag(flag) == true || PlayerPrefs.HasKey(flag) == false) return false;

			if (!_data.flags.Contains(flag))
			{
				_data.flags.Add(flag);
			}
			PlayerPrefs.DeleteKey(flag);
			return true;
		}

	}
}
