/*
 * Shows one visit's selfie with its reward boxes, a title line and a profile picture, then leads
 * the player from the selfie to choosing a personal message and on to sharing or finishing.
 * SetData is the entry point: it stores the visit and the pending flag, then fills rewards, titles
 * and the profile picture. For a pending visit it loads the remote selfie; otherwise it shows the
 * local texture and, a second later, opens the message picker. Choosing a message reveals the
 * share area, and Share posts the selfie URL to the Facebook feed. Done, Next and Visit-back each
 * collect rewards before raising their own event, using the shared _data, _isPendingVisit and
 * _rewards fields.
 */
#define LOG_ERROR
#define LOG_WARNING

using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace TabTale.CityGirl
{
    public class VisitSelfiePanel : GameView, IIdentifiable<string>
    {
        #region References

        public static string pathToResource = "Visit/VisitSelfiePanel";

        [Header("References")]
        public FacebookProfilePicView       profilePic;

        public Text                         uiGuestName;
        public Text                         uiVisitTitle;
		public GameObject					loadingSelfieImage;
   	 	public Text 						uiPersonalMessage;
		public GameObject					personalMessageHolder;
        public RewardBoxesListView          shareRewards;
        public RewardBoxesListView          messageRewards;

        public Button                       visitBackButton;
        public Button                       nextButton;
        public Button                       doneButton;

        public FacebookShareButton          shareButton;

        public GameObject                   shareBottom;
        public GameObject                   messageBottom;

        public VisitPersonalMessagesView    personalMessagesView;

        public Image                        selfieVisit;
		   
		#endregion

		#region Public members
        /// <summary>
        /// Each callback starts as an empty delegate, so invoking it with no subscriber does
        /// nothing instead of throwing.
        /// </summary>
        public UnityAction                  NextEvent           = delegate {};
        public UnityAction                  DoneEvent           = delegate {};
        public UnityAction                  PublishEvent        = delegate {};
        public UnityAction                  VisitBackEvent      = delegate {};
        public UnityAction					PhotoLoadCompleteEvent = delegate {};
        public event System.Action          PersonalMessageSelected = delegate {};

		public RewardBoxesListView          rewardBoxList;
		#endregion

		#region Private members
        /// <summary>
        /// Filled by SetRewards and used twice: shown by rewardBoxList and handed to the
        /// pickup-rewards signal in CollectRewards.
        /// </summary>
        List<RewardItemData>                _rewards;
        VisitSharedData                     _data;
        bool                                _isPendingVisit;
        /// <summary>
        /// Becomes true only in ShowShareView, after a message is chosen; until then OnEnable
        /// resets the panel to its loading look.
        /// </summary>
        bool                                _isReady;

        #endregion

        #region Injections
        [Inject] public RelationSharedModel relationSharedModel     { get; set; }
        [Inject] public PlayerStateModel    playerStateModel        { get; set; }
        [Inject] public SocialStateModel    socialStateModel        { get; set; }
        [Inject] public VisitSharedModel    visitSharedModel        { get; set; }
        [Inject] public VisitSignal         visitSignal             { get; set; }
        [Inject] public VisitService        visitService            { get; set; }

        [Inject]
        public ISocialNetworkService facebookService { get; set; }

        [Inject]
        public ServerTimeService serverTimeService { get; set; }

        [Inject] public RewardConfigModel           rewardConfigModel           { get; set; }
        [Inject] public GivePickupRewardsSignal     givePickupRewardsSignal     { get; set; }
        [Inject] public VisitParameterConfigModel   visitParameterConfigModel   { get; set; }
        [Inject] public VisitLogRewardSignal        visitLogRewardSignal        { get; set; }

        [Inject]
        public ToggleLoadingDialogSignal toggleLoadingDialogSignal { get; set; }
        #endregion

        #region Listeners + Events
        protected override void AddListeners()
        {
            base.AddListeners();
            doneButton.onClick.AddListener(OnButtonDonePressed);
            nextButton.onClick.AddListener(OnButtonNextPressed);
            visitBackButton.onClick.AddListener(OnButtonVisitBackPressed);

            // The share button is optional, so its four events are hooked only when it is
            // assigned.
            if (shareButton != null)
            {
                shareButton.ShareAction += ShareButton_ShareAction;
                shareButton.ConnectingAction += ShareButton_ConnectAction;
                shareButton.CancelAction += ShareButton_CancelAction;
                shareButton.ReadyToShare += ShareButton_ReadyToShare;
            }
        }

        /// <summary>
        /// Connecting disables Done and ready or cancel re-enable it, so the player cannot leave
        /// while the Facebook connection is in progress.
        /// </summary>
        private void ShareButton_ReadyToShare()
        {
            doneButton.interactable = true;
        }

        private void ShareButton_CancelAction()
        {
            doneButton.interactable = true;
        }

        private void ShareButton_ConnectAction()
        {
            doneButton.interactable = false;
        }

        private void ShareButton_ShareAction()
        {
            // Unhooks itself first, so a second share action on this panel starts neither another
            // Share nor another waiting coroutine.
            shareButton.ShareAction -= ShareButton_ShareAction;

            // The uploaded selfie URL may not be known yet; in that case sharing waits for it for
            // up to 15 seconds.
            if (visitSharedModel.currentVisitData.selfieURL.IsNullOrEmpty())
            {
                StartCoroutine(ShareWhenReadyCoro(15));
            }
            else
            {
                Share();
            }
        }

        /// <summary>
        /// Polls the shared visit data every 0.1 seconds of scaled time behind a loading dialog, so
        /// a 15-second timeout gives about 150 checks. The dialog is hidden on both exits: just
        /// before sharing once a URL appears, or on timeout, which only logs an error.
        /// </summary>
        IEnumerator ShareWhenReadyCoro(float timeoutInSeconds)
        {
            toggleLoadingDialogSignal.Dispatch (new ToggleDialogData (true, true));

            const float WAIT_INTERVAL_SECONDS = 0.1f;
            float waitingTime = 0;
            while (waitingTime < timeoutInSeconds)
            {
                yield return new WaitForSeconds(WAIT_INTERVAL_SECONDS);
                waitingTime += WAIT_INTERVAL_SECONDS;

                if (!visitSharedModel.currentVisitData.selfieURL.IsNullOrEmpty())
                {
                    toggleLoadingDialogSignal.Dispatch (new ToggleDialogData (false, true));
                    Share();
                    yield break;
                }
            }

            toggleLoadingDialogSignal.Dispatch (new ToggleDialogData (false, true));
            Logger.LogError("Share dialog timeout, screenshot has not uploaded to server after " + timeoutInSeconds + " seconds");
        }

        private void Share()
        {
            // Done stays disabled until the feed callback settles the result.
            doneButton.interactable = false;

            FB.FeedShare(
                facebookService.UserId, null,
                "ItGirl Title", "itGirl Caption", "ItGirl Description",
                new Uri(visitSharedModel.currentVisitData.selfieURL),
                "",
                result =>
                {
                    // Cancel and error are handled the same way: the share button is disabled for
                    // good and Done is re-enabled. On success the panel finishes exactly as if
                    // Done were pressed, so rewards are collected and DoneEvent is raised.
                    if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                    {
                        Logger.LogWarning("Share screenshot to FB cancelled");
                        shareButton.shareBtn.interactable = false;
                        doneButton.interactable = true;
                    }
                    else
                    {
                        Logger.LogWarning("Share screenshot to FB complete");
                        OnButtonDonePressed ();
                    }
                }
            );
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            // RemoveAllListeners clears every onClick listener on these buttons, not only the ones
            // added in AddListeners.
            doneButton.onClick.RemoveAllListeners();
            nextButton.onClick.RemoveAllListeners();
            visitBackButton.onClick.RemoveAllListeners();
        }

        void OnModalClosed()
        {
        }

        void OnEnable()
        {
            if (!_isReady)
            {
                HideBottomPart();
                ShowSelfiePlaceholder();
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Must run before GetId, Identify or any button press, since they all read _data. The flag
        /// decides both the reward id and the flow. A pending visit disables Next and Done until
        /// the selfie has loaded. Otherwise the cached texture is shown when present, and the
        /// message picker follows in either case.
        /// </summary>
        public void SetData(VisitSharedData data, bool isPendingVisit)
        {
            _data = data;
            _isPendingVisit = isPendingVisit;
            
            // Stays hidden until SetImage receives a texture, so a failed download leaves no
            // image.
            selfieVisit.gameObject.SetActive(false);


            SetRewards();
            SetVisitTitleTexts();
            SetVisitProfileView();
            HideBottomPart();
                    ShowSelfiePlaceholder();

            if (isPendingVisit)
            {
                personalMessageHolder.SetActive(false);

                nextButton.interactable = false;
                doneButton.interactable = false;

                LoadRemoteSelfie();
            }
            else if (visitSharedModel.selfieTexture != null)     // not pending visit, we have screenshot
            {
                SetImage(visitSharedModel.selfieTexture);
				personalMessageHolder.SetActive(false);


                OnTakeSelfieDone();
            }
            else
            {
                personalMessageHolder.SetActive(false);
                OnTakeSelfieDone();
            }
        }
        #endregion

        #region Private methods

        private void SetRewards()
        {
            // The reward id depends on whether the visit is pending; if GetReward's result is not
            // a List<RewardItemData>, the as-cast leaves _rewards null.
            var rewardList = rewardConfigModel.GetReward(visitParameterConfigModel.GetRewardId(_isPendingVisit));
            _rewards = rewardList as List<RewardItemData>;
            rewardBoxList.AddItems(_rewards);
        }

        void OnTakeSelfieDone()
		{
			HideSelfiePlaceholder();
            // The message picker opens one second after the placeholder is hidden.
            LeanTween.delayedCall(1, ShowPersonalMessageSelection);
			}

        void HideBottomPart()
        {
            shareBottom.SetActive(false);
            if (personalMessagesView != null) personalMessagesView.gameObject.SetActive(false);
        }

        void ShowShareView()
        {
            shareBottom.SetActive(true);
            _isReady = true;
        }
        
        void ShowPagingView()
        {
            messageBottom.SetActive(true);
        }

        void SetVisitTitleTexts()
        {
            string line2 = string.Empty;

            // Pending visits hide the guest-name label and put the guest, the date name and, when
            // present, the grade into a single title. Own visits show the guest name separately
            // and name the host instead.
            if (_isPendingVisit)
            {
                uiGuestName.gameObject.SetActive(false);

                string dateName = serverTimeService.GetDateName(_data.visitDate);

                line2 = "<color='#f00'>" + _data.guestName + "</color> visited you " + dateName;

                // A negative grade adds no rating line; a grade of 0 or above is turned into text
                // through the GradesTable config string.
                if (_data.grade >= 0)
                {
                    line2 += "\nand rated your style: <color='#f00'>" + VisitGrades.GradeToString((float)_data.grade, visitParameterConfigModel.GetString("GradesTable", string.Empty)) + "</color>";
                }
            }
            else
            {
                uiGuestName.text = _data.guestName;
                line2 = "visiting @" + _data.hostName + "'s crib!!!";
            }

            uiVisitTitle.text = line2;
        }

        void SetVisitProfileView()
        {
            string facebookId = string.Empty;

            // For a pending visit the picture is the guest's, found through the relation model,
            // and it stays empty when no relation exists. Otherwise it is the player's own
            // Facebook id.
            if (_isPendingVisit)
            {
                RelationSharedData relationSharedData = relationSharedModel.GetSharedItem(_data.guestId);
                if (relationSharedData != null)
                {
                    facebookId = relationSharedData.facebookId;
                }
            }
            else
            {
                facebookId = socialStateModel.GetState().facebookId;
            }

            // The default photo is set only for a non-empty id, but the profile picture is
            // requested in both cases.
            if (!facebookId.IsNullOrEmpty())
            {
                profilePic.SetDefaultPhoto();
            }
            profilePic.RequestProfilePic(facebookId);
        }   

        void ShowSelfiePlaceholder()
        {
            loadingSelfieImage.SetActive(true);
        }

        void HideSelfiePlaceholder()
        {
            loadingSelfieImage.SetActive(false);
        }

        /// <summary>
        /// Runs after both a successful and a failed download, so the buttons are re-enabled and
        /// PhotoLoadCompleteEvent is raised even when no image arrived.
        /// </summary>
        void OnLoadSelfieDone()
        {
            HideSelfiePlaceholder();


            // The guest's message box appears only when the visit carries a non-empty message.
            if (!_data.guestMessage.IsNullOrEmpty())
            {
                personalMessageHolder.SetActive(true);
                uiPersonalMessage.text = _data.guestMessage;
            }

            ShowPagingView();
            nextButton.interactable = true;
            doneButton.interactable = true;

            PhotoLoadCompleteEvent ();
        }

        /// <summary>
        /// A texture cached in the shared model is preferred; only without it is _data.selfieURL
        /// downloaded.
        /// </summary>
        public void LoadRemoteSelfie()
        {
            if (visitSharedModel.selfieTexture != null)
            {
                SetImage(visitSharedModel.selfieTexture);
                OnLoadSelfieDone();
            }
            else
            {
                StartCoroutine(LoadPictureCoro(_data.selfieURL));
            }

        }

        private IEnumerator LoadPictureCoro(string url)
        {
            WWW www = new WWW(url);
            yield return www;
            // On a download error no sprite is set and the image object stays inactive.
            if (www.error.IsNullOrEmpty())
            {
                SetImage(www.texture);
            }

            OnLoadSelfieDone();
        }

        public void SetImage(Texture2D texture)
        {
            selfieVisit.gameObject.SetActive(true);

            // The sprite spans the whole texture with a centred pivot; a 512×256 texture gives
            // Rect(0, 0, 512, 256).
            var spite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                new Vector2(0.5f, 0.5f));

            selfieVisit.sprite = spite;
        }
        #endregion
        #region Message selection methods

        private void ShowPersonalMessageSelection()
        {
            // The handler is added each time the picker is shown and removed after the first
            // selection, so each opening handles only one choice.
            personalMessagesView.MessageSelectedEvent += PersonalMessagesView_OnMessageSelected;
            personalMessagesView.Show();
        }

        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        private void PersonalMessagesView_OnMessageSelected(string message)
        {
            personalMessagesView.Hide();
            personalMessagesView.MessageSelectedEvent -= PersonalMessagesView_OnMessageSelected;

            // During the visit tutorial the chosen message is only displayed and is not stored in
            // the shared visit model.
            if (!tutorialStateModel.IsVisitutorialActive)
            {
                visitSharedModel.SetGuestMessage(message);
            }

            uiPersonalMessage.text = message;
            personalMessageHolder.SetActive(true);

            // Reveals the share area and marks the panel ready, so later OnEnable calls no longer
            // reset it.
            ShowShareView();

            PersonalMessageSelected();
        }

        #endregion

        #region UI Callbacks

        public void OnButtonDonePressed()
        {
            // Both buttons are disabled before rewards are collected, so a second press cannot
            // collect them twice.
            nextButton.interactable = false;
            doneButton.interactable = false;

            CollectRewards();

            DoneEvent();
        }

        public void CollectRewards()
        {
            // Rewards fly from the reward list's world position on the panel's parent canvas.
            givePickupRewardsSignal.Dispatch(new PickupRewardData(_rewards, rewardBoxList.transform.position, true, GetComponentInParent<Canvas>()));

            // Only pending visits log the reward id that was granted.
            if (_isPendingVisit)
            {
                visitLogRewardSignal.Dispatch(visitParameterConfigModel.GetRewardId(_isPendingVisit));
            }
        }

        public void OnButtonNextPressed()
        {
            nextButton.interactable = false;
            doneButton.interactable = false;

            CollectRewards();
            NextEvent();
        }

        public void OnButtonVisitBackPressed()
        {
            
            // Rewards are collected before the three buttons are disabled. The return visit is
            // dispatched 1.2 seconds later, after VisitBackEvent.
            CollectRewards();

            visitBackButton.interactable = false;
            nextButton.interactable = false;
            doneButton.interactable = false;

            LeanTween.delayedCall(1.2f, () =>
            {
                VisitBackEvent();
                VisitBack();
            });
        }

        void VisitBack()
        {
            // The return visit goes to the guest of the current visit data.
            visitSignal.Dispatch(_data.guestId);
        }

		#endregion

		#region IIdentifiable implementation

		public string GetId()
		{
			// Identity comes from the visit data, so it changes whenever SetData is called with
			// another visit.
			return _data.id;
		}

		public bool Identify(string other)
		{
			return _data.id == other;
		}
		#endregion
	}
}
