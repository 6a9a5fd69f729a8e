/*
 * Shows one upcoming party invitation in a list slot. SetData stores the invitation and redraws
 * the theme icon, owner label, theme name and the pair of countdown and go button. While the
 * server clock has not reached the due date, the countdown runs. When its timer-end event fires,
 * the slot checks again and swaps in the go button. A click sends the invitation id through the
 * go-to-party signal, but only once the party is ready.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class PartySlotView : GameView, IIdentifiable<string>, IGenericListData<PartyInvitationSharedData>
	{
		public GameObject btnGoToParty;
		public TimeToPartyView timeToParty;
		public Image partyIcon;
		public Text partyOwnerName;
		public GameObject myPartyObject;
		public Text partyThemeName;
		
		private PartyInvitationSharedData _data;

		[Inject]
		public ServerTimeService serverTime { get; set; }

		[Inject]
		public GotoPartySignal gotoPartySignal { get; set; }

		[Inject]
		public EventFeatureConfigModel eventFeatureConfigModel { get; set; }

		/// <summary>
		/// The slot is ready once the server clock passes the invitation's due date. SetData must
		/// have run first, because this reads _data.
		/// </summary>
		public bool isReady { get { return serverTime.IsTimeUp(_data.dueDate); } }

		protected override void AddListeners()
		{
			timeToParty.OnTimerEndEvent += HandleOnTimerEndEvent;
		}

		protected override void RemoveListeners()
		{
			timeToParty.OnTimerEndEvent -= HandleOnTimerEndEvent;
		}

		private void HandleOnTimerEndEvent ()
		{
			SwitchReadyOrTimeViews();
		}

		private void RefreshViews()
		{
			SetIcon();
			SetOwnerName();
			SetThemeName();
			SwitchReadyOrTimeViews();
		}

		/// <summary>
		/// Runs on every refresh and again when the countdown ends, so a slot shown before the due
		/// date switches to the go button without new data.
		/// </summary>
		private void SwitchReadyOrTimeViews()
		{
			if(isReady)
			{
				timeToParty.gameObject.SetActive(false);
				btnGoToParty.SetActive(true);
			}else
			{
				btnGoToParty.SetActive(false);
				timeToParty.gameObject.SetActive(true);
				// The countdown gets the due date itself. TimeToPartyView works out its own start
				// time from it.
				timeToParty.StartTimer(_data.dueDate, null);
			}
		}

		private void SetOwnerName ()
		{
			// The player's own party shows a separate marker object instead of the owner name
			// text.
			if(_data.IsMyParty())
			{
				myPartyObject.SetActive(true);
				partyOwnerName.enabled = false;
			}else
			{
				partyOwnerName.enabled = true;
				partyOwnerName.text = _data.ownerName;
				myPartyObject.SetActive(false);
			}
		}
		
		private void SetThemeName()
		{
			// The theme name comes from the event feature config found by the invitation's dress
			// code.
			EventFeatureConfigData parentFeatureConfig = eventFeatureConfigModel.GetConfig(_data.dressCode, true);
			partyThemeName.text = parentFeatureConfig.name;
		}

		public void OnClick()
		{
			// Clicks before the due date are ignored, so the signal only carries ids of ready
			// parties.
			if(isReady)
			{
				gotoPartySignal.Dispatch(GetId());
			}
		}

		private void SetIcon()
		{
			EventFeatureConfigData parentFeatureConfig = eventFeatureConfigModel.GetConfig(_data.dressCode, true);
			string path = EventFeatureData.GetThumbPath(parentFeatureConfig.id, parentFeatureConfig.type);

			// If the thumb path or the sprite is missing, the error is logged and the icon keeps
			// the sprite it already had.
			if (path == null)
			{
				Logger.LogError("PartySlotView", "SetIcon for item with id " + _data.dressCode + " path is null");
				return;
			}

			var sprite = GameApplication.Instance.AssetManager.GetResource<Sprite>(path);
			if (sprite == null)
			{
				Logger.LogError("PartySlotView", "SetIcon for item with id " + _data.dressCode + " cannot find sprite " + path);
				return;
			}
			
			partyIcon.sprite = sprite;

		}

		public void SetData(PartyInvitationSharedData data)
		{
			_data = data;
			RefreshViews();
		}

		public string GetId()
		{
			return _data.GetId();
		}

		/// <summary>
		/// Plain string equality against the invitation id, which the generic list uses to match
		/// slots to data.
		/// </summary>
		public bool Identify (string other)
		{
			return GetId() == other;
		}
	}
}
