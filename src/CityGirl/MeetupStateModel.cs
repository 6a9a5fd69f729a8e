/*
 * Tracks the player's active meetups, the one currently entered, and their timeouts. On init it
 * attaches configs by id. For any meetup still in the AfterPay stage, it refunds the costs on its
 * conversation's buttons and moves it back to PrePay. Callers add meetups, enter one by id or by
 * scene, mark payment, and then end, leave or cancel it: EndMeetup removes it and signals the end,
 * while leaving only signals. Before state is read, timed meetups whose timeout has passed are
 * marked ChatEnded and reported to the mission model as failed.
 */
namespace TabTale.CityGirl 
{	
    using strange.extensions.signal.impl;
    using System;
    using System.Collections.Generic;
    using System.Linq;


    public class MeetupStateModel : StateModel<MeetupStateData>
    {
        [Inject] public MeetupConfigModel meetupConfigModel { get; set; }
        [Inject] public GeneralParameterConfigModel generalParameterConfigModel { get; set; }
        [Inject] public MissionStateModel missionStateModel { get; set; }
        [Inject] public ConversationConfigModel conversationConfigModel { get; set; }
        [Inject] public PlayerStateModel playerStateModel { get; set; }
        [Inject] public CurrencyStateModel currencyStateModel { get; set; }
        [Inject] public ServerTimeService serverTime { get; set; }
		[Inject] public MeetupStartedSignal meetupStartedSignal { get; set; }
		[Inject] public MeetupEndSignal meetupEndSignal { get; set; }
		[Inject] public MeetupLeftSignal meetupLeftSignal { get; set; }

		/// <summary>
		/// Holds the live entry from activeMeetups, not a clone, so stage changes made through it
		/// are persisted by Save. It is null when no meetup is entered; EndMeetup and
		/// IsTimerComplete dereference it without a check.
		/// </summary>
		public MeetupData currentMeetup;
		

		protected override bool ValidateInit()
		{
			if (_data == null)
				_data = new MeetupStateData(); // First time
            if (_data.activeMeetups == null)
                _data.activeMeetups = new List<MeetupData>();
            
            bool needToSave = false;
            foreach (var item in _data.activeMeetups)
            {
                // setup config
                var config = meetupConfigModel.GetConfig(item.id, false);    
                // The config is attached before the null check, so a meetup with no config stays
                // in the list with a null config.
                item.SetConfig(config);
                
                // The null-config meetup is skipped here, and CountMeetupsForScene,
                // GetMeetupsForScene and EnterMeetupForScene skip it as well.
                if (config == null)
                    continue;

                // check if this meetup was stuck (i.e. paid for?) and let the player refund by restarting this meetup
                if (item.stage == ConstStrings.MeetupStages.AfterPay)
                {
                    // Refunds every priced button in the conversation, not just a chosen one.
                    // Example: buttons costing 5 energy and 100 cash return both 5 energy and 100
                    // cash.
                    RefundMeetupCost(item);
                    item.stage = ConstStrings.MeetupStages.PrePay;
                    needToSave = true;
                }
            }

            if (needToSave)
                Save();

			return true;
		}

        public bool HasNoMeetups()
        {
          return _data.activeMeetups.Count == 0;
        }

        public bool HasMeetup()
        {
            return currentMeetup != null;
        }

        public bool HasTimeout()
        {
            return currentMeetup != null && currentMeetup.GetConfig() != null && currentMeetup.GetConfig().timeout != 0;
        }

        private void RefundMeetupCost(MeetupData meetup)
        {
            var conversation = conversationConfigModel.GetConfig(meetup.GetConfig().conversationId, true);
            if (conversation == null)
                return;

            foreach (var item in conversation.lines)
            {
                if (item.buttons == null)
                    continue;

                foreach (var button in item.buttons)
                {
                    if (button.cost == null)
                        continue;

                    // Cost types other than energy, cash and diamonds are not refunded.
                    if (button.cost.type == ConstStrings.Currency.Energy)
                    {
                        playerStateModel.GiveEnergy(button.cost.value);
                    }
                    else if (button.cost.type == ConstStrings.Currency.Cash)
                    {
                        currencyStateModel.IncreaseCash(button.cost.value);
                    }
                    else if (button.cost.type == ConstStrings.Currency.Diamonds)
                    {
                        currencyStateModel.IncreaseDiamonds(button.cost.value);
                    }
                }
            }
            
        }

        public int CountMeetupsForScene(string scene)
        {
            // Meetups with a null config are not counted.
            return _data.activeMeetups.Count(m => m.GetConfig() != null && m.GetConfig().buildingId == scene);
        }
        
        public List<MeetupData> GetMeetupsForScene(string scene)
        {
            return _data.activeMeetups.Where(m => m.GetConfig() != null && m.GetConfig().buildingId == scene).ToList();
        }

        public bool EnterMeetup(string meetupId)
        {
            // A failed lookup leaves currentMeetup null, so a previously entered meetup is dropped
            // as well.
            currentMeetup = _data.activeMeetups.FirstOrDefault(m => m.id == meetupId);
            if (currentMeetup == null)
            {
                Logger.LogError(_loggerModule, "EnterMeetup: Called with illegal meetupId=" + meetupId);
                currentMeetup = null;
                return false;
            }
            return true;
        }
	
        public bool EnterMeetupForScene(string sceneId)
        {
            // Picks the first meetup in list order whose building id equals the scene.
            currentMeetup = _data.activeMeetups.FirstOrDefault(m => m.GetConfig() != null && m.GetConfig().buildingId == sceneId);
           
            if (currentMeetup == null)
            {
                Logger.LogError(_loggerModule, "EnterMeetupForScene: Called with illegal sceneId=" + sceneId);
                currentMeetup = null;
                return false;
            }
            
            return true;
        }

        public void LeaveMeetup()
        {
            if (currentMeetup != null)
            {
				meetupLeftSignal.Dispatch(currentMeetup);
                currentMeetup = null;
            }
        }

        public void LeaveMeetupOfScene(string scene)
        {
            if (currentMeetup != null)
            {
                // Leaves only when the current meetup belongs to this scene; otherwise the current
                // meetup is kept.
                if (currentMeetup.GetConfig().buildingId == scene)
                {
					meetupLeftSignal.Dispatch(currentMeetup);
                    currentMeetup = null;
                }
            }
        }

        public MeetupData GetMeetupById(string id)
        {
            var meetup = _data.activeMeetups.FirstOrDefault(m => m.id == id);
            if (meetup == null)
                return null;
            // Callers get a copy whose fields can change without touching the stored meetup; the
            // config is still shared.
            return meetup.Clone();
        }

        /// <summary>
        /// Builds a record outside the active list, with progress 0 and the default timeout, for
        /// showing a meetup at a given stage.
        /// </summary>
        public MeetupData GetStatelessMeetupById(string id, string stage)
        {
            var meetup = new MeetupData();
            meetup.id = id;
            meetup.stage = stage;
            var config = meetupConfigModel.GetConfig(id, true);
            meetup.SetConfig(config);
            return meetup;
        }

        public bool AddMeetupToActiveMeetups(string meetupId)
        {	
            // An id that is already active is rejected with false and nothing is saved.
            MeetupData newMeetup = _data.activeMeetups.FirstOrDefault(m => m.id == meetupId);
            if (newMeetup != null)
            {
                return false;
            }

            newMeetup = new MeetupData();

            MeetupConfigData config = meetupConfigModel.GetConfig(meetupId, false);
            newMeetup.SetConfig(config);

            if (config == null)
            {
                Logger.LogError(_loggerModule, "AddMeetupToActiveMeetups: Called with illegal meetupId=" + meetupId);
                return false;
            }

            newMeetup.id = config.id;
            newMeetup.progress = 0;
            newMeetup.timeout = ConstStrings.ServerTimestamp.EPOCH;
            newMeetup.stage = ConstStrings.MeetupStages.PrePay;

            //Timeout
            newMeetup.timeout = config.timeout != 0 ?
            serverTime.ToServerString(serverTime.GetLocalTime().AddMinutes(config.timeout)) :
            ConstStrings.ServerTimestamp.EPOCH;
			
			_data.activeMeetups.Add(newMeetup);
			return Save();
        }
	
        public bool IsTimerComplete()
        {
            // Returns false when no timeout is configured or the stored timeout string is empty.
            if (currentMeetup.GetConfig().timeout == 0 || currentMeetup.timeout.IsNullOrEmpty())
            {
                return false;
            }
            return serverTime.GetLocalTime() >= ServerTimeService.ToLocal(currentMeetup.timeout);
        }


        public bool VerifyMeetupTimes()
        {
            foreach (var meetup in _data.activeMeetups)
            {
                // Expired meetups are marked ChatEnded but stay in the list; nothing is saved
                // here.
                if (meetup.IsOnTimer() && serverTime.IsTimeUp(meetup.timeout))
                {
                    meetup.stage = ConstStrings.MeetupStages.ChatEnded;
                    missionStateModel.UpdateMeetupFail(meetup.id);
                }
            }
            return true;
        }
        /// <summary>
        /// The base model's hook runs the expiry pass described above.
        /// </summary>
        protected override void CheckTimesForGetState()
        {
           VerifyMeetupTimes();
        }

        public void DebugResetMeetups()
        {
            currentMeetup = null;
            _data.activeMeetups.Clear();
            Save();
        }

        public void DebugRestartMeetups()
        {
            foreach (var meetup in _data.activeMeetups)
            {
                meetup.progress = 0;
                meetup.stage = ConstStrings.MeetupStages.NotStarted;
            }

            Save();
        }

	    public void EndMeetup()
		{
		    // Sets the stage, removes the meetup, dispatches it to listeners and saves, and only
		    // then clears currentMeetup.
		    currentMeetup.stage = ConstStrings.MeetupStages.ChatEnded;
		    _data.activeMeetups.Remove(currentMeetup);
			meetupEndSignal.Dispatch(currentMeetup);
            Save();
            currentMeetup = null;
		}

		public void CancelMeetup(string meetupId, bool logNotActiveAsError=true)
		{
            var meetup = _data.activeMeetups.FirstOrDefault(m => m.id == meetupId);
            if (meetup == null) 
            {
                if (logNotActiveAsError)
                {
                    Logger.LogError("CancelMeetup: Attempt to cancel meetup that's not in the active meetups meetupId=" + meetupId + ". Ignoring call");
                }
                return; 
            }

		    // Cancelling removes the meetup and saves without dispatching any signal.
		    _data.activeMeetups.Remove(meetup);
            Save();
		}

        public void UpdateMeetupPaidCost(string convId)
        {
            if (currentMeetup == null )
                return;
            if (currentMeetup.GetConfig().conversationId != convId)
            {
                return;
            }

            // Only the current meetup whose conversation id matches is marked AfterPay;
            // ValidateInit refunds meetups left in that stage on the next start.
            currentMeetup.stage = ConstStrings.MeetupStages.AfterPay;
            Save();
        }

        public void DebugFailAll()
        {
            bool changed = false;
            foreach (var meetup in _data.activeMeetups)
            {
                if (meetup.IsOnTimer())
                {
                    // Sets each timed meetup's timeout to the current server time, so the next
                    // expiry pass treats it as timed out.
                    meetup.timeout = serverTime.GetAsServerString();
                    changed = true;
                }
            }

            if (changed)
                Save();
        }

		public string GetNearestMeetupTimeout()
		{
			// Year 2100 is the starting bound; timeouts at or after it are ignored, and an empty
			// string is returned when no meetup is on a timer.
			DateTime nearest = new DateTime(2100, 1, 1);
			string nearestTimeout = string.Empty;

			foreach (var item in _data.activeMeetups)
			{
				if (!item.IsOnTimer())
					continue;
				
				DateTime timeout = ServerTimeService.ToLocal(item.timeout);
				
				// Timeouts equal to or later than the current nearest are skipped. Example: 10:00
				// then 09:30 leaves 09:30.
				if (timeout.Subtract(nearest).TotalSeconds >= 0)
					continue;

				nearest = timeout;
				nearestTimeout = item.timeout;
			}

			return nearestTimeout;

		}
    }

	public class MeetupActivatedSignal : Signal<string>{}     // used to place new phone multiple choice icons
	public class MeetupStartedSignal : Signal<MeetupData>{}
	public class MeetupEndSignal : Signal<MeetupData>{}
	public class MeetupLeftSignal : Signal<MeetupData>{}
}
