/*
 * HUD element for the player's follower count and rank icon. Start seeds both from the player
 * state and installs a number formatter. Injected signals then update followers and rank, schedule
 * the lost-followers panel, and hide the element for certain inner pop-ups. While that panel is
 * open the follower text turns red, and the colour is restored on close.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale.AssetManagement;

namespace TabTale.CityGirl
{
	public class HudProfileView : HudPropertyView
	{
		public Image rankIcon;

		public FollowersLostPanelView lostFollowersPanel;

		[Inject]
		public OpenProfileDialogSignal OpenProfileDialogSignal {get;set;}

		[Inject]
		public IAssetManager assetManager {get;set;}

		[Inject]
		public PlayerStateModel playerStateModel{get;set;}

		[Inject]
		public UpdateFollowersSignal updateFollowersSignal{get;set;}

		[Inject]
		public TutorialStateModel tutorialStateModel {get;set;}

		[Inject]
		public RankUpSignal rankUpSignal {get;set;}

		[Inject]
		public LoseFollowersResponseSignal loseFollowersResponseSignal {get;set;}

		[Inject]
		public GeneralParameterConfigModel generalParameterConfigModel {get;set;}

		[Inject]
		public InnerPopUpHideHudElementsSignal innerPopUpHideHudElementsSignal{ get; set;}

		protected override void Start ()
		{
			base.Start ();
			// Installed before SetFollowers below, so the formatter is in place when the first
			// value is assigned.
			animValue.FormattingFunc = FormatNumber;
			PlayerStateData data = playerStateModel.GetState();
			SetFollowers(data.followers);
			SetRankIcon(data.rank);
		}

		protected override void AddListeners ()
		{
			base.AddListeners ();
			updateFollowersSignal.AddListener(OnFollowersUpdated);
			loseFollowersResponseSignal.AddListener(OnLosingFollowers);
			rankUpSignal.AddListener(OnRankUp);
			if (lostFollowersPanel != null)
			{
				lostFollowersPanel.PanelOpenEvent += HandlePanelOpenEvent;
				lostFollowersPanel.PanelCloseEvent += HandlePanelCloseEvent;
			}
			innerPopUpHideHudElementsSignal.AddListener(OnHideHudSignal);
		}

		protected override void RemoveListeners ()
		{
			updateFollowersSignal.RemoveListener(OnFollowersUpdated);
			loseFollowersResponseSignal.RemoveListener(OnLosingFollowers);
			rankUpSignal.RemoveListener(OnRankUp);
			if (lostFollowersPanel != null)
			{
				lostFollowersPanel.PanelOpenEvent -= HandlePanelOpenEvent;
				lostFollowersPanel.PanelCloseEvent -= HandlePanelCloseEvent;
			}
			innerPopUpHideHudElementsSignal.RemoveListener(OnHideHudSignal);
			base.RemoveListeners ();
		}

		void OnHideHudSignal(bool hide, string tag)
		{
			// During the first tutorial the profile stays as it is whatever the pop-up asks; tags
			// other than the two listed are ignored.
			if (tutorialStateModel.IsFirstTutorialActive) return;

			if (tag == "Closet" || tag == "CustomizationPanel")
				gameObject.SetActive(!hide);
		}

		void OnFollowersUpdated(PlayerStateData playerData)
		{
			SetFollowers(playerData.followers);
		}

		void OnLosingFollowers(int amount, string reason)
		{
			// Falls back to 5 when the config has no LostFollowersPanelTimeout entry.
			int timeout = generalParameterConfigModel.GetInt("LostFollowersPanelTimeout", 5);
			
			// The panel opens two seconds after the loss. The tween is bound to this gameObject,
			// so the LeanTween.cancel in OnUnRegister drops it if the view unregisters first.
			LeanTween.delayedCall(gameObject, 2f, () => {
				if (lostFollowersPanel != null)
					lostFollowersPanel.Show(amount, reason, timeout);
			});
		}

		void OnRankUp(int rank)
		{
			SetRankIcon(rank);
		}

		public void SetFollowers(int followers)
		{
			Value = followers;
		}

		/// <summary>
		/// Starts at 0, so a rank of 0 never loads a sprite. For example, rank 3 loads
		/// "Ranks/Rank3" once, and later rank-3 updates are skipped.
		/// </summary>
		private int _lastRank;
		void SetRankIcon(int rank)
		{
			if (_lastRank != rank)
			{
				string spriteName = "Ranks/Rank" + rank;
				IconUtils.SetSprite(rankIcon, spriteName);
				_lastRank = rank;
			}
		}

		string FormatNumber(int followers)
		{
			return NumberUtils.FormatNumber( followers );
		}
		
		public void OnClick()
		{
			OpenProfileDialogSignal.Dispatch();
		}

		protected override void OnUnRegister ()
		{
			base.OnUnRegister ();
			LeanTween.cancel(gameObject);
		}

		/// <summary>
		/// Saved on panel open and written back on close.
		/// </summary>
		Color _orgFollowersTextColor;
		void HandlePanelOpenEvent ()
		{
			_orgFollowersTextColor = animValue.valueTxt.color;
			animValue.valueTxt.color = Color.red;
		}

		void HandlePanelCloseEvent ()
		{
			animValue.valueTxt.color = _orgFollowersTextColor;
		}
	}
}
