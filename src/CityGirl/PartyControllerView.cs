/*
 * Runs one party scene from start to end, moving through its stages with partyState and party
 * phase signals. The host's two music or catering actions bring gifts from the guests. A
 * topic-conversation mini game follows, in which guests randomly guess the player's topic, and it
 * can be extended by paying or by watching a rewarded video. Then come the style faceoff, the
 * ranks, the friend invites and the end. A guest skips the actions and goes from a welcome gift
 * straight to the faceoff. Most stages hand off through events from avatars, buttons and
 * conversation bubbles, each handler detaching itself once used, while coroutines and LeanTween
 * delayed calls add the pauses between stages.
 */
using TabTale;
using TabTale.CityGirl;
using TabTale.Monetization;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;


namespace TabTale.CityGirl
{
	public class PartyControllerView : GameView
	{
		
		[Header("Scene Components")]
		public PartyAvatarsView avatars;
		public ActionButtonView playMusicButton;
		public ActionButtonView cateringButton;
		public ProgressBarView partyFill;
		public UnityEngine.UI.Button goHomeButton;
		public UnityEngine.UI.Button endPartyButton;
	
		public PartyMovieModeView movieModeView;
		public CameraMovementData sceneCameraSettings;
		public RewardPickupsView rewardPickupsView;

		public Transform themeParent;
		public Transform cateringParent;

		public GameObject faceoffIntro;
		public StyleSlider faceoffSlider;

		[Header("Scene Prefabs")]
		public GameObject giftPrefab;
		public GameObject pickUpPrefab;

		/// <summary>
		/// True when the local player owns the party. It is set in OnRegister and picks the host or
		/// guest flow throughout.
		/// </summary>
		private bool _isMyParty;
		/// <summary>
		/// Counts completed music and catering actions; gifts start when it reaches exactly 2.
		/// </summary>
		private int _partyActions;
		/// <summary>
		/// Topics offered in the current conversation round, replaced each round and used to look
		/// up the right answer for guests.
		/// </summary>
		private List<ConversationTopicConfigData> _topics;
		private CachePartyAction _cacheParty;
		/// <summary>
		/// Percent chance that a guest picks the player's topic; OnRegister replaces this starting
		/// value from config.
		/// </summary>
		private int _selectCorrectanswerChance = 50;
		private System.Random random = new System.Random ();
		/// <summary>
		/// Host-path gifts not yet opened; removing the last one ends the gift stage.
		/// </summary>
		private List<GiveRewardBtn> _gifts = new List<GiveRewardBtn>();

		/// <summary>
		/// Follows the latest rewarded ad status and is true only while it is Loaded.
		/// </summary>
		private bool _canShowRewardedAd;

		/// <summary>
		/// Scene music player found at registration, resumed on unregister after the party's own
		/// track.
		/// </summary>
		private PlayBgMusicOnStart _bgMusicController;

		/// <summary>
		/// OnCloseContinuePartyConversation reads this stage to decide whether another conversation
		/// round may start.
		/// </summary>
		public enum PartyState
		{
			Introduction,
			Music,
			Gifts,
			TopicConversation,
			StyleMeter,
			AddFriend,
			End,
			GuestGift,					// when the player is the guest
			GuestStyle					
		}
		public PartyState partyState;

		[Inject]
		public PartyService partyService { get; set;}

		[Inject]
		public BgMusicChannel bgMusic { get; set; }

		[Inject]
		public ConversationTopicConfigModel conversationTopicConfigModel { get; set; }

		[Inject]
		public GeneralParameterConfigModel generalParameterConfigModel { get; set; }

		[Inject]
		public PlayerStateModel playerStateModel { get; set; }

		[Inject]
		public ContinuePartyRequestSignal continuePartyRequest { get; set; }

		[Inject]
		public ContinuePartyResponse continuePartyResponse { get; set; }

		[Inject]
		public TextConfigModel textConfigModel { get; set; }

		[Inject]
		public IModalityManager modalityManager { get; set; }

		[Inject]
		public PartyInvitationSharedModel partyInvitationModel { get; set; }

		[Inject]
		public OpenFaceoffPanelSignal openFaceoffPanelSignal { get; set; }

		[Inject]
		public FaceoffPanelClosedSignal faceoffPanelClosedSignal { get; set; }

		[Inject]
		public PartyPhaseSignal partyPhaseSignal { get; set; }

		[Inject]
		public ShowRewardedAdSignal showRewardedAdSignal { get; set; }

		[Inject]
		public RewardedAdStatusSignal rewardedAdStatusSignal { get; set; }

		[Inject]
		public QueryRewardedAdSignal queryRewardedAdSignal { get; set; }

		[Inject]
		public VideoAdCompleteSignal videoAdCompleteSignal { get; set; }

		[Inject]
		public RvImpressionSignal deltaDNARvImpressionSignal { get; set; }

		[Inject]
		public RvWatchSignal deltaDNARvWatchSignal { get; set; }

		[Inject]
		public LeavePartySignal leavePartySignal { get; set; }
			
		protected override void Awake()
		{
			// Needs a CachePartyAction in the scene. Its theme and catering objects are moved
			// under this view's parents, and SetParent with false keeps their local transforms.
			_cacheParty = FindObjectOfType<CachePartyAction>();
			_cacheParty.ThameGo.transform.SetParent(themeParent, false);
			_cacheParty.CateringGo.transform.SetParent(cateringParent, false);
			base.Awake();
		}

		protected override void OnRegister()
		{
			base.OnRegister ();
		
			// Falls back to 33 when the config has no value.
			_selectCorrectanswerChance = generalParameterConfigModel.GetInt ("PartyChat_SelectCorrectAnswerChance", 33);
			_isMyParty = partyService.PartyData.IsOwner (partyService.GetPlayerID ());
			_bgMusicController = FindObjectOfType<PlayBgMusicOnStart>();
		}

		protected override void AddListeners()
		{
			base.AddListeners();
	
			playMusicButton.OnActionCompleteEvent += OnMusicAction;
			cateringButton.OnActionCompleteEvent += OnCateringAtion;

			continuePartyResponse.AddListener (OnContinueMiniGame);
			avatars.OnRouletteSpinCompleteEvent += OnRouletteSpinComplete;
			avatars.OnRouletteCloseEvent += OnRouletteClose;

			faceoffPanelClosedSignal.AddListener(OnFaceoffPanelClosed);
			rewardedAdStatusSignal.AddListener(OnRewardedAdStatusUpdate);
			videoAdCompleteSignal.AddListener(OnRewardedVideoComplete);			
		}

		protected override void RemoveListeners()
		{
			playMusicButton.OnActionCompleteEvent -= OnMusicAction;
			cateringButton.OnActionCompleteEvent -= OnCateringAtion;
	
			continuePartyResponse.RemoveListener (OnContinueMiniGame);

			// The talking guest or the player may be unset if the conversations never ran, so they
			// are detached only when present.
			if( avatars.talkingGuest != null )
			{
				avatars.talkingGuest.OnCloseConversationEvent -= OnCloseContinuePartyConversation;
				avatars.talkingGuest.conversation.AnswerSelectedEvent -= OnContinueAnswer;
			}

			if( avatars.player != null )
			{
				avatars.player.conversation.AnswerSelectedEvent -= OnPlayerAnswer;
			}

			avatars.OnFriendPhaseEnded -= OnFriendPhaseEnded;
			avatars.OnRouletteSpinCompleteEvent -= OnRouletteSpinComplete;
			avatars.OnRouletteCloseEvent -= OnRouletteClose;
			// Detaches gifts that are still unopened so they stop calling OnOpenGift.
			foreach(GiveRewardBtn gift in _gifts)
			{
				gift.OnGiveRewardEvent -= OnOpenGift;	
			}

			faceoffPanelClosedSignal.RemoveListener(OnFaceoffPanelClosed);

			rewardedAdStatusSignal.RemoveListener(OnRewardedAdStatusUpdate);
			videoAdCompleteSignal.RemoveListener(OnRewardedVideoComplete);	
		}

		protected override void Start() 
		{
			base.Start ();

            partyService.StartParty();

			// update continue party rewarded ad status
			queryRewardedAdSignal.Dispatch ();

			// Mark party as attended
			partyInvitationModel.MarkPartyAttended(partyService.PartyData.id);

			partyState = PartyState.Introduction;
			partyPhaseSignal.Dispatch (PartyPhase.Start);

			// Avatars must be set up before the guest path reads guestsInParty[0] and before the
			// intro movie lists them.
			avatars.Init( _isMyParty );

			// A guest gets no action buttons or fill bar, hears the theme music at once and is
			// greeted with a gift by the first guest avatar.
			if ( !_isMyParty )
			{
				InitPartyViewsAsGuest();
				PlayMusic ();
				ShowGuestGiftConversation();
			}
			else
			{
				// The host's style bar starts empty and is revealed when the intro movie ends.
				partyFill.Value = 0;
				InitPartyViewsAsHost ();
			}

			ShowAvatarsOnPartyStart();
		}

		private void ShowAvatarsOnPartyStart()
		{
			// The intro movie visits the guests from left to right and ends on the player.
			List<PartyAvatar> avas = avatars.GetAvatarSortedByPosX();
			avas.Add (avatars.player);
			this.movieModeView.PartyMovieModeEndEvent += HandlePartyMovieModeEndEvent;
			this.movieModeView.ShowMovie(avas);
		}

		private void InitPartyViewsAsHost()
		{
			HideNavigationButtons();
			// Shows the style title on the bar two seconds after start; the delayed call is tied
			// to this game object.
			LeanTween.delayedCall (this.gameObject, 2.0f, ShowStyleScoreOnBar);
		}
		
		private void ShowStyleScoreOnBar()
		{
			var titleView = partyFill.GetComponent<HudPropertyTitleView>();
			titleView.ShowTitle(this.textConfigModel.GetText("PartyTitleStyle"));
		}
		
		private void HandlePartyMovieModeEndEvent ()
		{
			// Only the host advances to Music, and only this branch detaches the handler.
			if(_isMyParty) 
			{
				ShowEndPartyButton ();
				partyFill.Show();
				this.movieModeView.PartyMovieModeEndEvent -= HandlePartyMovieModeEndEvent;
				partyState = PartyState.Music;
			}
		}

		private void OnCateringAtion(ActionButtonView action)
		{
			// Each action adds to the earned score, then a pickup flies from its button to the
			// fill bar, labelled with the service's progress for that action.
			partyService.EarnedScore.AddCateringScore ();
			PopPickUp (cateringButton.transform.position, partyService.CateringProgress, textConfigModel.GetText("PartyTitleServing"));
			OnPartyActionComplete ();
		}

		private void OnMusicAction(ActionButtonView action)
		{
			partyService.EarnedScore.AddThemeScore ();
			PopPickUp (playMusicButton.transform.position, partyService.MusicProgress, textConfigModel.GetText("PartyTitleMusic"));
			
			PlayMusic ();
			OnPartyActionComplete ();
		}

		private void PlayMusic()
		{
			// A missing track only logs the expected path and the party goes on without it.
			if( _cacheParty.Music == null )
			{
				Logger.LogError ("PartyControllerView", "OnMusicAction music asset not found: " + EventFeatureData.GetMusicPath(partyService.PartyData.theme));
			}
			else
			{
				bgMusic.Play (_cacheParty.Music, true);
			}
		}

		private void OnPartyActionComplete()
		{
			_partyActions++;
			// The equality check lets only the second completion start gifts. For example, music
			// then catering counts 1 and then 2, which starts Gifts; a third completion leaves the
			// count at 3 and changes nothing.
			if( _partyActions == 2 )
			{
				partyState = PartyState.Gifts;
				avatars.EndFriendInvite();

				GetGiftsFromGuests();
			}
		}

		private void GetGiftsFromGuests()
		{
			partyPhaseSignal.Dispatch (PartyPhase.Gifts);
			

			// A guest gets a gift only when the service returns a reward; otherwise nothing is
			// added to _gifts.
			foreach(PartyAvatar avatar in avatars.guestsInParty)
			{
				var g = ShowGiftFromGuest(avatar);
				if( g != null )
				{
					g.OnGiveRewardEvent += OnOpenGift;
					_gifts.Add(g);
				}
			}
		}

		private void OnOpenGift(GiveRewardBtn gift)
		{
			gift.OnGiveRewardEvent -= OnOpenGift;
			_gifts.Remove(gift);

			// After the last gift is opened, a two-second pause comes before the mini game.
			if( _gifts.Count == 0 )
				LeanTween.delayedCall(this.gameObject, 2.0f, OnFinishGiftStage);
		}

		private void OnFinishGiftStage()
		{
			partyPhaseSignal.Dispatch (PartyPhase.MiniGameStarted);
			StartTopicConversation ();
		}
		
		private GiveRewardBtn ShowGiftFromGuest( PartyAvatar avatar )
		{
			// With no guest reward, nothing is created. Otherwise the gift sits under the avatar's
			// gift placeholder and also reports to HandleOnGiveRewardEvent, which drives the guest
			// path onward.
			RewardConfigData guestReward = this.partyService.GetGuestReward();
			if( guestReward == null )
				return null;

			GameObject giftGo = (GameObject)Instantiate (giftPrefab);
			giftGo.transform.SetParent (avatar.giftPlaceHolder, false);

			var cmp = giftGo.GetComponentInChildren<GiveRewardBtn> ();
			cmp.Init (guestReward.rewardItems);
			cmp.OnGiveRewardEvent += this.HandleOnGiveRewardEvent;

			return cmp;
		}

		private void HandleOnGiveRewardEvent (GiveRewardBtn obj)
		{
			obj.OnGiveRewardEvent -= this.HandleOnGiveRewardEvent;
			// For a guest, the opened gift is the cue for the faceoff; the host advances through
			// OnOpenGift instead.
			if (!_isMyParty) 
				ShowStyleWinner ();
		}

		private void StartTopicConversation()
		{
			// The state is set first so that a later continue can check it and start another
			// round.
			partyState = PartyState.TopicConversation;
			StartCoroutine (StartTopicConversationCoro ());
		}

		private IEnumerator StartTopicConversationCoro()
		{
			// The camera moves to the player over one second before a new random set of topics is
			// drawn; the answer listener is attached after the bubble is shown.
			yield return StartCoroutine (movieModeView.MoveToPosition (avatars.player.avatar.transform.position, 1.0f));

			_topics = conversationTopicConfigModel.GetRandomTopics ();
			ShowTopicConversation();

			avatars.player.conversation.AnswerSelectedEvent += OnPlayerAnswer;
		}

		private void ShowTopicConversation()
		{
			ConversationData convData = new ConversationData () ;
			convData.header.text = playerStateModel.GetState().name;
			convData.header.allowDefaultImages = true;
			convData.question.text = textConfigModel.GetText ("PartyConversation_Host_StartChat", "Let's chat :)");
			convData.question.allowDefaultImages = false;

			// The topic id is each answer's first value; ShowGuestsAnswers compares topic ids with
			// the selected answer's result.
			foreach( var topic in _topics )
			{
				string thumbpath = topic.GetThumbPath();
				convData.answers.Add(new AnswerTextData(topic.id, topic.text, "JumpToLine", thumbpath));
			}
			avatars.player.conversation.SetData(convData).Expand();
		}

		private void OnPlayerAnswer(AnswerBaseData data)
		{
			avatars.player.conversation.Hide();
			// Detaching here stops later selections in the same bubble from running the guest
			// answers again.
			avatars.player.conversation.AnswerSelectedEvent -= OnPlayerAnswer;

			ShowGuestsAnswers (data.result);
		}

		private void ShowGuestsAnswers(string playerTopicId)
		{
			// Wrong topics are added to this round's topics, and dropping the player's pick leaves
			// only wrong choices.
			List<ConversationTopicConfigData> correctTopicAndAllWrongTopics = conversationTopicConfigModel.AddWrongTopics (_topics);
			var wrongTopics = correctTopicAndAllWrongTopics.Where (topic => topic.id != playerTopicId ).ToList();

			foreach( var guest in avatars.guestsInParty )
			{
				// random.Next(1, 100) yields 1 to 99, so with a chance of 33 a guest is right on
				// 33 of 99 rolls. A wrong guess draws one random wrong topic, while a right one
				// reuses the player's topic from _topics.
				var guessedCorrectly = random.Next(1, 100) <= _selectCorrectanswerChance;
				var guestTopic = !guessedCorrectly ? wrongTopics.SelectRandom(1).First() : _topics.First (t => t.id == playerTopicId);
				guest.InitTopicAnswer(guestTopic.GetThumbPath(), guessedCorrectly);
			}
		}

		private void OnRouletteSpinComplete(PartyRouletteBubble roulette)
		{
			// Only a correct roulette scores, popping an untitled pickup that shows the
			// correct-answer progress.
			if( roulette.IsCorrect )
			{
				partyService.AddCorrectAnswerScore ();
				int partyScore = partyService.GetCorrectAnswerProgress();
				PopPickUp (roulette.gameObject.transform.position, partyScore, string.Empty);
			}
		}

		private void OnRouletteClose(PartyRouletteBubble roulette)
		{
			// The round ends when the last open roulette closes, whatever order they close in.
			if( !avatars.AnyRoulettesActive() )
			{
				TopicConversationCycleEnd( );
			}
		}

		private void TopicConversationCycleEnd(  )
		{
			DebugLoadingView.SetText ("TopicConversationCycleEnd");
			// Either another round is offered or the party goes straight to the faceoff.
			if( partyService.CanContinueParty() )
			{
				ShowContinueOption();
			}
			else
			{
				ShowStyleWinner ();
			}
		}

		public void ShowContinueOption()
		{
			StartCoroutine (ShowContinueOptionCoro ());
		}

		private IEnumerator ShowContinueOptionCoro()
		{
			avatars.HideAllConversationBubbles ();
			// A random guest asks the continue question once the camera has reached it.
			avatars.SetRandomGuest ();

			yield return StartCoroutine (movieModeView.MoveToPosition (avatars.talkingGuest.avatar.transform.position, 1.0f));

			// The impression is reported only when the video choice will be offered.
			if (_canShowRewardedAd) 
			{
				deltaDNARvImpressionSignal.Dispatch ("party");
			}

			string convTxt = textConfigModel.GetText("PartyConversation_Host_ContinueChat","Continue?").Replace("{PlayerName}", playerStateModel.GetName());

			avatars.talkingGuest.ShowContinueConversation(this.partyService.GetContinuePartyPrice(), convTxt, _canShowRewardedAd);
			avatars.talkingGuest.conversation.AnswerSelectedEvent += OnContinueAnswer;
		}

		private void OnContinueAnswer(AnswerBaseData data)
		{
			DebugLoadingView.SetText("OnContinueAnswer: " + data.result);

			// On "yes" the listener stays attached until the continue response reaches
			// OnContinueMiniGame. "video" detaches and waits for the ad result, and any other
			// answer detaches and ends the mini game.
			switch (data.result) 
			{
				case "yes":
				{
					continuePartyRequest.Dispatch ();
					break;
				}
				case "video":
				{
					avatars.talkingGuest.conversation.AnswerSelectedEvent -= OnContinueAnswer;
					ShowRewardedVideo ();
					break;
				}
				default:
				{
					avatars.talkingGuest.conversation.AnswerSelectedEvent -= OnContinueAnswer;
					OnMiniGameConversationEnd ();
					break;
				}
			}
		}

		private void OnContinueMiniGame()
		{
			DebugLoadingView.SetText("OnContinueMiniGame");

			// Reached after a paid continue or a rewarded video. Detaching an absent handler does
			// nothing, and the next round waits for the bubble to finish closing.
			avatars.talkingGuest.conversation.AnswerSelectedEvent -= OnContinueAnswer;

			avatars.talkingGuest.OnCloseConversationEvent += OnCloseContinuePartyConversation;
			avatars.talkingGuest.conversation.Hide();
		}

		private void OnCloseContinuePartyConversation()
		{
			DebugLoadingView.SetText("OnCloseContinuePartyConversation");

			avatars.talkingGuest.OnCloseConversationEvent -= OnCloseContinuePartyConversation;

			// A new round starts only if the party is still in the topic conversation.
			if( partyState == PartyState.TopicConversation )
			{
				StartTopicConversation();
			}
		}

		private void OnMiniGameConversationEnd()
		{
			DebugLoadingView.SetText ("OnMiniGameConversationEnd");
			avatars.talkingGuest.conversation.Hide();

			partyPhaseSignal.Dispatch (PartyPhase.MiniGameEnded);
			ShowStyleWinner();
		}

		private void PopPickUp(Vector3 origin, int value, string title)
		{
			GameObject pickupReward = (GameObject)Instantiate (pickUpPrefab);
			rewardPickupsView.PlaceRewardInPickupsPanel ( pickupReward, origin);
				
			// The bar icon's world position is turned into the pickup's parent space as the target
			// of the collect animation, and z is zeroed to keep it flat in the panel.
			Vector3 screenPos = pickupReward.transform.parent.InverseTransformPoint (partyFill.icon.transform.position);
			screenPos.z = 0;
			RewardWithTitleView cmp = pickupReward.GetComponent<RewardWithTitleView> ();
			cmp.Init (screenPos, value, title);
			cmp.DoCollectAnim();
			partyFill.AddReward (cmp, false);
		}

		private void ShowStyleWinner()
		{
			DebugLoadingView.SetText ("ShowStyleWinner");
			partyState = PartyState.StyleMeter;
			// The exit buttons stay hidden throughout the faceoff.
			HideNavigationButtons();
			StartCoroutine (ShowStyleWinnerCoro());
		}

		private IEnumerator ShowFaceoffIntro()
		{
			// The intro appears after two seconds and stays up for three.
			yield return new WaitForSeconds(2);
			this.faceoffIntro.SetActive(true);
			yield return new WaitForSeconds(3);
			this.faceoffIntro.SetActive(false);
		}

		private IEnumerator ShowStyleWinnerCoro()
		{
			// The order is the blocker mask, the intro, the camera move and the slider; only then
			// does the faceoff panel open, at least six seconds plus three slider animations
			// later.
			movieModeView.ShowEventBlockerMask();

			yield return StartCoroutine (ShowFaceoffIntro ());

			Vector3 winnerPos = GetWinnerPos ();
			yield return StartCoroutine (movieModeView.MoveToPosition (winnerPos, 1.0f));
			yield return StartCoroutine (ShowStyleSliderCoro (winnerPos));
			openFaceoffPanelSignal.Dispatch ();
		}

		private IEnumerator ShowRanksCoro()
		{
			yield return StartCoroutine (avatars.ShowRanks());
			// After the ranks animate, a style pickup rises from the slider with the earned style
			// score.
			this.PopPickUp(faceoffSlider.transform.position, this.partyService.EarnedScore.style, textConfigModel.GetText("PartyTitleStyle"));
		}
		
		private Vector3 GetWinnerPos()
		{
			// The player is taken as the winner, starting from the player's placeholder position.
			PartyAvatar winner = avatars.player;
			Vector3 winnerPos = winner.placeHolder.transform.position;

			float centerX = sceneCameraSettings.sceneEdges.GetCenterX ();

			bool isLeft = false;
			if( winnerPos.x < centerX )
				isLeft = false;

			if (isLeft)
			{
				winnerPos.x = winnerPos.x - 0.7f;
			}
			else
			{
				winnerPos.x = winnerPos.x + 0.7f;
			}

			return winnerPos;
		}

		private IEnumerator ShowStyleSliderCoro(Vector3 winnerPos)
		{
			faceoffSlider.gameObject.SetActive (true);
			// The slider is reset, animated to the player's style score and placed at the winner's
			// x. The coroutine waits three animation durations so it plays out before the panel
			// opens.
			faceoffSlider.Reset();

			float styleScore = avatars.player.data.GetStyleScore();
			faceoffSlider.SetSliderAnimation(styleScore, styleScore >= 1.0f);

			faceoffSlider.transform.position = faceoffSlider.transform.position.SetX (winnerPos.x);

			yield return new WaitForSeconds (faceoffSlider.sliderAnimationDuration * 3);
		}

		private void OnFaceoffPanelClosed ()
		{
			StartCoroutine (ShowRanksCoro ());
			// The ranks coroutine and the stage completion 1.5 seconds later run independently of
			// each other.
			LeanTween.delayedCall (1.5f, OnFaceoffStageComplete);
		}

		private void OnFaceoffStageComplete()
		{
			// The style score is saved, then the end button is shown and animated. If any guest is
			// not yet friended, the invite bubbles run and OnFriendPhaseEnded ends the party;
			// otherwise it ends at once.
			partyService.UpdateEarnedStyleScore ();
			ShowExitPartyNavigationButtons();
			AnimateEndPartyButton();

			if(avatars.NumberOfGuestsNotFriended > 0)
			{
				avatars.OnFriendPhaseEnded += OnFriendPhaseEnded;
				avatars.ShowNextInviteFriendBubble ();
			}
			else
			{
				this.OnEndParty();
			}
		}
		
		private void OnFriendPhaseEnded()
		{
			this.OnEndParty();
		}
		
		public void OnEndParty ()
		{
			// Need to cancel roulettes. In case end party was pressed before the player added a friend.
			avatars.EndFriendInvite ();

			ClearStyleViews ();
			partyState = PartyState.End;

			// This party won't be announced any more. It has ended
			partyInvitationModel.MarkPartyAttended (this.partyService.PartyData.id);

			// Halts any running coroutine of this view so no stage moves on after the end.
			StopAllCoroutines ();
			HideNavigationButtons();

			// The host sees the score modal, while a guest leaves the party.
			if( _isMyParty )
			{
				modalityManager.Add(new AppModalHandle("Party/PartyScoreModal"), true);
			}
			else 
			{
				leavePartySignal.Dispatch();
			}
		}

		private void ClearStyleViews()
		{
			avatars.HideRanks ();
			faceoffSlider.gameObject.SetActive (false);
		}

		protected override void OnUnRegister ()
		{
			// Restores the scene's usual music when the view is unregistered.
			if( _bgMusicController != null ) 
				_bgMusicController.PlayMusic ();
			base.OnUnRegister ();
		}

		private void InitPartyViewsAsGuest()
		{
			HidePartyFillBar ();
			HideActionButtons ();
			HideNavigationButtons ();
		}

		private void ShowGuestGiftConversation()
		{
			// The guest path needs at least one avatar in guestsInParty; index 0 greets the player
			// and gives the gift.
			ConversationView conv = avatars.guestsInParty [0].conversation;
			conv.gameObject.SetActive (true);
			ConversationData convData = new ConversationData () ;
			convData.header.text = avatars.guestsInParty[0].data.name;
			convData.header.allowDefaultImages = true;

			convData.question.text = textConfigModel.GetText ("PartyAsGuestConversationText", "Welcome to my party, here's a gift!");
			convData.question.allowDefaultImages = true;
			convData.answers.Add(new AnswerTextData("1", "Ok", "JumpToLine", string.Empty));
			conv.SetData(convData);
			conv.AnswerSelectedEvent += HandleHostAnswerSelectedEvent;
		}

		private void HandleHostAnswerSelectedEvent (AnswerBaseData data)
		{
			ConversationView conv = avatars.guestsInParty [0].conversation;
			conv.Hide ();
			conv.AnswerSelectedEvent -= HandleHostAnswerSelectedEvent;

			// The gift appears only after the greeting bubble finishes closing.
			avatars.guestsInParty [0].OnCloseConversationEvent += OnGuestConversationClosed;
		}

		private void OnGuestConversationClosed()
		{
			avatars.guestsInParty [0].OnCloseConversationEvent -= OnGuestConversationClosed;
			// Opening this gift reaches HandleOnGiveRewardEvent, wired inside ShowGiftFromGuest,
			// which starts the faceoff.
			ShowGiftFromGuest (avatars.guestsInParty [0]);
		}

		private void HideNavigationButtons()
		{
			endPartyButton.gameObject.SetActive (false);
			goHomeButton.gameObject.SetActive (false);
		}

		private void HidePartyFillBar()
		{
			partyFill.gameObject.SetActive (false);
		}

		private void ShowGoHomeButton()
		{
			goHomeButton.gameObject.SetActive (true);
		}

		private void ShowEndPartyButton()
		{
			endPartyButton.gameObject.SetActive (true);
		}

		private void AnimateEndPartyButton()
		{
			// Needs an Animator on the button with a BreathOn trigger.
			endPartyButton.GetComponent<Animator>().SetTrigger("BreathOn");
		}

		private void HideActionButtons()
		{
			playMusicButton.gameObject.SetActive (false);
			cateringButton.gameObject.SetActive (false);
		}

		private void ShowExitPartyNavigationButtons()
		{
			// Only the end button is shown; the go-home button stays hidden.
			ShowEndPartyButton();
		}

		public void OnEndPartyButtonClicked()
		{
			this.OnEndParty ();
		}

		public void OnGoHomePartyButtonClicked()
		{
			// Leaves directly, without OnEndParty's score modal.
			leavePartySignal.Dispatch();
		}

		private void OnRewardedAdStatusUpdate(TabTale.Monetization.LocationStatus adStatus)
		{
			// Any status other than Loaded turns the video choice off.
			_canShowRewardedAd = adStatus == TabTale.Monetization.LocationStatus.Loaded;
		}

		private void ShowRewardedVideo()
		{
			// The watch is reported before the ad is requested; the result comes back through
			// OnRewardedVideoComplete.
			deltaDNARvWatchSignal.Dispatch ("party");
			showRewardedAdSignal.Dispatch ();
		}

		private void OnRewardedVideoComplete( bool didReward )
		{
			DebugLoadingView.SetText ("PCV: OnRewardedVideoComplete: " + didReward);
		
			// A rewarded view continues like a paid continue, while an unrewarded one ends the
			// mini game.
			if (didReward) 
			{
				OnContinueMiniGame ();
			} 
			else 
			{
				OnMiniGameConversationEnd ();
			}
		}
	}
}
