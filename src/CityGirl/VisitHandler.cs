/*
 * Runs a guest's visit to another player's home as a chain of scripted conversations. Init reads
 * the host's visit data from the visit service and decides whether this is a new visit, which
 * allows a selfie and grading, or a repeat one. It then starts the sequence either at once or
 * after the social network returns the host's details. ShowConversation records the current step
 * in _conversationType, and HandleOnConversationCompleteEvent later uses that step and the chosen
 * result to pick the next one. The progress flags are read when filtering the options buttons,
 * choosing conversation variants and reporting the visit's end on exit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;

namespace TabTale.CityGirl
{
	public class VisitHandler : GameView
	{
        /// <summary>
        /// Steps of the visit flow. The value kept in _conversationType tells the completion
        /// handler which step just ended, so a new value needs a case in both ShowConversation and
        /// HandleOnConversationCompleteEvent, or it shows nothing or its completion is ignored.
        /// </summary>
        public enum ConversationType
        {
            welcome,
            options,
            alreadyVisited,
            question,
            response,
            selfie,
            friendRequest
        }

        /// <summary>
        /// Config keys for conversationConfigModel.GetConfig. If a key has no config, the matching
        /// Set/Show method logs and returns without calling DoConversation, so no completion event
        /// follows and the flow stops at that step.
        /// </summary>
        private const string welcomeConversationKey       = "VisitWelcomeConv";
        private const string optionsConversationKey       = "VisitOptionsConv";
        private const string gradeConversationKey       = "VisitGradeConv";
        private const string visitConvGradeResultConfigKey = "VisitConvGradeResult";
        private const string VisitConvGradeResultLikeMostConfigKey = "VisitConvGradeResultLikeMost";
        private const string alreadyVisitedConvConfigKey   = "VisitConvAlreadyVisited";
        private const string visitConvSelfieConfigKey = "VisitConvSelfie";
        private const string visitConvSelfieNoBorrowConfigKey = "VisitConvSelfieNoBorrow";
        private const string addFriendConvConfigKey = "ConvAddFriend";

        /// <summary>
        /// Result strings used twice: to filter the buttons of the options conversation by their
        /// result, and to branch on the result passed when that conversation completes.
        /// </summary>
        public static class VisitOptions
        {
            public const string Grade = "grade";
            public const string Borrow = "borrow";
            public const string Done = "done";
        }

        /// <summary>
        /// Scene references assigned in the inspector.
        /// </summary>
        [Header("refrerences")]
		public Transform avatarTransform;
		public InnerPopUpOpenClose inventoryOpenClose;
        public ConversationController conversationController;
        public ConversationView conv;
        public SwitchSceneBtn exitButton;
        public GameObject closetDoor;
        public GameObject closetHint;
        public VisitSelfieController selfieController;

        /// <summary>
        /// Dependencies below are set through the Inject attribute rather than in the inspector.
        /// </summary>
        [Inject]
        public   RewardConfigModel            rewardModel                     { get; set; }
        [Inject]
        public   VisitService                 visitService                    { get; set; }
        [Inject]
        public   TextConfigModel              textsModel                      { get; set; }
        [Inject]
        public   RelationSharedModel          relationModel                   { get; set; }
        [Inject]
        public   ConversationConfigModel      conversationConfigModel         { get; set; }
        [Inject]
        public	 ISocialNetworkService		  facebookService				  { get; set; }
        [Inject]
        public SocialNetworkUserDetailsReadySignal socialNetworkUserDetailsReadySignal { get; set; }
        [Inject]
        public FriendVisitEndedSignal         friendVisitEndedSignal           { get; set; }
        [Inject]
        public VisitSharedModel visitSharedModel                                { get; set; }
        [Inject]
        public VisitParameterConfigModel visitParameterConfigModel           { get; set; }
        [Inject]
        public BorrowItemResponseSignal borrowItemResponseSignal              { get; set; }
        [Inject]
        public InnerPopupToggleSignal inerPopupToggleSignal                      { get; set; }
        [Inject]
        public OpenVisitSelfiePanelSignal openVisitSelfiePanelSignal            { get; set; }
        [Inject]
        public ModalClosedSignal modalClosedSignal                              { get; set; }
        [Inject]
        public PlayerStateModel playerStateModel                                { get; set; }
        [Inject]
        public RelationInviteRequestSignal relationInviteRequestSignal          { get; set; }
        [Inject]
        public ObjectPool                   objectPool                      	{ get; set; }
        [Inject]
        public TutorialStateModel           tutorialStateModel                  { get; set; }
        [Inject]
        public ToggleLoadingDialogSignal    toggleLoadingDialogSignal       	{ get; set; }


        /// <summary>
        /// Step most recently passed to ShowConversation, set before DoConversation so the
        /// completion handler branches on the step that is actually showing.
        /// </summary>
        private ConversationType _conversationType;
        private string _hostId;
        /// <summary>
        /// Grade picked in the question step. It stays 0 if the guest never grades, and that value
        /// still goes into VisitEndedData on exit.
        /// </summary>
        private float _selectedRating;
        private string _friendFacebookId;
        /// <summary>
        /// Both default to true. Init keeps them true for a new visit and lowers them for a repeat
        /// visit.
        /// </summary>
        private bool _canGrade = true;
        private bool _canSelfie = true;
        private bool _didBorrow = false;
        private bool _didGrade = false;
        private bool _didAskToAddFriend = false;
        /// <summary>
        /// Set when the host has no relation record. It makes Done offer a friend request once, and
        /// it labels the ended visit "random" instead of "regular".
        /// </summary>
        private bool _isRandom = false;

		//////////////////////////////////////////////////////

        protected override void Start ()
        {
            base.Start();
			 
            // Keeps one selfie panel instance in the object pool for this scene. OnUnRegister
            // removes it again.
            objectPool.AddToPool(VisitSelfiePanel.pathToResource, 1);
            // While the visit tutorial is active Init is skipped, so no visit conversation starts
            // here. AddListeners also skips the conversation listeners in that case.
            if (tutorialStateModel.IsVisitutorialActive)
            {
            }
            else
            {
                Init();
            }
		}

        protected override void OnUnRegister()
        {
            base.OnUnRegister();

            objectPool.RemoveFromPool(VisitSelfiePanel.pathToResource);
        }

        private void Init()
        {
            // The closet door and hint are hidden before anything else, even when there is no
            // visit data.
            ToggleClosetButton(false);

            // Without visit data, Init returns before hiding the exit button and before setting
            // _hostId.
            if(visitService.VisitData == null){
                return;
            }
            ToggleNavigationButton(false);
 
            _hostId = visitService.VisitData.PlayerId;

            //create/update VisitData
            bool shouldCreateNewVisit = visitSharedModel.ShouldCreateNewVisit(_hostId);
            // For a new visit, shared visit data is built from the service data and both selfie
            // and grading are allowed. For a repeat visit, the last visit's data is reused, the
            // selfie is not offered and grading depends on CanGrade.
            if (shouldCreateNewVisit)
            {
                visitSharedModel.CreateSharedVisitData(visitService.VisitData);
                _canSelfie = true;
                _canGrade = true;
            }
            else
            {
                visitSharedModel.UpdateCurrentVisitDataWithLastVisit();
                _canSelfie = false;
                _canGrade = visitSharedModel.CanGrade();
            }

            // The guest name from player state is overwritten below by the social network user
            // name when the user is logged in and verified.
            visitSharedModel.SetGuestName(playerStateModel.GetState().name);
            visitSharedModel.SetHostName(visitService.VisitData.playerState.name);
            
            RelationSharedData relationData = relationModel.GetSharedItem(_hostId);
            if(relationData == null)
            {
                _isRandom = true;
            }
            // Three paths lead on. When not logged in, the sequence starts at once. When logged in
            // and the host has a social id, it waits for OnUserDetailsReady. When logged in
            // without a host social id, it starts at once.
            if (!facebookService.IsLoggedInAndVerified) 
            {            
                StartVisitSequence();
            }
			else
			{
			    visitSharedModel.SetGuestName(facebookService.UserName);
                if (relationData != null && !relationData.facebookId.IsNullOrEmpty())
                {
                    _friendFacebookId = relationData.facebookId;
                    // Here StartVisitSequence runs only from OnUserDetailsReady, so the host name
                    // can be replaced by the social profile name before the conversation view is
                    // labelled.
                    facebookService.RequestUserDetails (relationData.facebookId);
                }
                else
                {
                    StartVisitSequence();
                }
			}
        }

        /// <summary>
        /// The exit button handler is always subscribed, and the others only outside the tutorial.
        /// RemoveListeners checks the same flag, so it has to read the same value at both times for
        /// every subscription to be undone.
        /// </summary>
        protected override void AddListeners ()
        {
            base.AddListeners();

            exitButton.OnSwitchScene += ExitButton_OnSwitchScene;
            if(tutorialStateModel.IsVisitutorialActive)
            {
                return;
            }
            conversationController.OnConversationCompleteEvent += HandleOnConversationCompleteEvent;
			socialNetworkUserDetailsReadySignal.AddListener(OnUserDetailsReady);
            borrowItemResponseSignal.AddListener(OnBorrowItemDone);
            inerPopupToggleSignal.AddListener(OnToggleCloset);
            modalClosedSignal.AddListener(OnSelfieDialogClosed);
            conversationController.ExpandEvent += ConversationController_ExpandEvent;
        }

        /// <summary>
        /// Expanding any conversation hides the exit button. It reappears only through
        /// ToggleNavigationButton(true) from HandleDoneOption or the friend-request branch.
        /// </summary>
        void ConversationController_ExpandEvent ()
        {
            ToggleNavigationButton(false);
        }

        protected override void RemoveListeners ()
        {
            base.RemoveListeners();

            exitButton.OnSwitchScene -= ExitButton_OnSwitchScene;
            if (tutorialStateModel.IsVisitutorialActive)
            {
                return;
            }
            conversationController.OnConversationCompleteEvent -= HandleOnConversationCompleteEvent;
            socialNetworkUserDetailsReadySignal.RemoveListener(OnUserDetailsReady);
            borrowItemResponseSignal.RemoveListener(OnBorrowItemDone);
            inerPopupToggleSignal.RemoveListener(OnToggleCloset);
            modalClosedSignal.RemoveListener(OnSelfieDialogClosed);
            conversationController.ExpandEvent -= ConversationController_ExpandEvent;
        }

        /// <summary>
        /// When showing, the button's Show receives true only if the button is not yet active in
        /// the hierarchy, and false if it is already active.
        /// </summary>
        public void ToggleNavigationButton(bool show)
        {
            if (show){
                bool shouldenableTransitions = exitButton.gameObject.activeInHierarchy == false;
                exitButton.Show(shouldenableTransitions);
            }
            else exitButton.Hide();
        }

        public void ToggleClosetButton(bool show)
        {
            closetDoor.SetActiveSafe(show);
            closetHint.SetActiveSafe(show);
        }

        //////////////////////////////////////////////////////    

        private void StartVisitSequence ()
        {
            // Registers the view under the speaker "Friend" with the current host name. This must
            // happen before the first DoConversation, and it reads the host name only at this
            // point.
            conversationController.AddConversationView("Friend", conv, visitSharedModel.currentVisitData.hostName);
            // A new visit opens with the welcome conversation. A repeat visit opens with the
            // already-visited one. Neither opens automatically.
            if(_canSelfie){
                ShowConversation(ConversationType.welcome, false);
            }else{
                ShowConversation(ConversationType.alreadyVisited,false);
            }
			
        }

	    /// <summary>
	    /// Every step goes through here, so _conversationType always matches the conversation last
	    /// requested, even when the matching method then finds no config and shows nothing.
	    /// </summary>
	    private void ShowConversation (ConversationType type, bool autoOpen) 
        {
            _conversationType = type;
            switch (_conversationType) 
            {
                case ConversationType.welcome:
                    SetConverstaionWelcome(autoOpen);
                    break;
                case ConversationType.options:
                    SetConverstaionOptions(autoOpen);
                    break;
                case ConversationType.question:
                    SetConverstaionGradeQuestion(autoOpen);
                    break;
                case ConversationType.alreadyVisited:
                    SetAlreadyVisitedConversation(autoOpen);
                    break;
                case ConversationType.response:
                    SetConversationGradeResult(autoOpen);
                    break;
                case ConversationType.selfie:
                    ShowSelfieConversation(autoOpen);
                    break;
                case ConversationType.friendRequest:
                    ShowInviteFriend(autoOpen);
                    break;
            }
        }

        private void SetConverstaionWelcome(bool autoOpen = false)
        {
            ConversationConfigData conversation = conversationConfigModel.GetConfig(welcomeConversationKey, true);
            if (conversation == null)
            {
                Logger.LogError("VisitHandler", "GLD: no conversation with id: " + welcomeConversationKey);
                return;
            }

            conversationController.DoConversation(conversation, autoOpen);
        }

        private void SetConverstaionOptions(bool autoOpen = false)
        {
            ConversationConfigData conversation = conversationConfigModel.GetConfig(optionsConversationKey, true);
            if (conversation == null)
            {
                Logger.LogError("VisitHandler", "GLD: no conversation with id: " + optionsConversationKey);
                return;
            }

            // Rebuilds the first line's buttons from the configured ones. Grade is kept only while
            // _canGrade is true and the guest has not graded yet. Borrow and Done are always kept,
            // and buttons with any other result are dropped. Example: configured grade, borrow,
            // done after grading gives borrow, done.
            List<ConversationButtonData> buttons = conversation.lines[0].Buttons();
            List<ConversationButtonData> newButtons = new List<ConversationButtonData>();

            for (int i = 0; i < buttons.Count; i++) 
            {
                ConversationButtonData btn = buttons[i];

                switch (btn.result) 
                {
                    case VisitOptions.Grade:
                        if (_canGrade && !_didGrade) 
                        {                            
                            newButtons.Add(btn);
                        }
                        break;

                    case VisitOptions.Borrow:
                        newButtons.Add(btn);
                        break;

                    case VisitOptions.Done:
                        newButtons.Add(btn);
                        break;
                }
            }

            // The filtered list replaces the first line's buttons on the config object returned by
            // GetConfig before it is shown.
            conversation.lines[0].buttons = newButtons;
            
            conversationController.DoConversation(conversation, autoOpen);
        }

        private void SetConverstaionGradeQuestion(bool autoOpen = false)
        {
            ConversationConfigData conversation = conversationConfigModel.GetConfig(gradeConversationKey, true);
            if (conversation == null)
            {
                Logger.LogError("VisitHandler", "GLD: no conversation with id: " + gradeConversationKey);
                return;
            }

            conversationController.DoConversation(conversation, autoOpen);
        }

        private void SetConversationGradeResult (bool autoOpen = false)
        {
            // Chooses the reply by how far the guest's grade is from the host's average. Example:
            // average 3.2 and grade 4 gives a difference of 0.8, below 1, so the
            // VisitConvGradeResultLikeMost conversation is used. Grade 2 gives 1.2, so the
            // VisitConvGradeResult conversation is used.
            float displayAverage = (float)visitService.VisitData.Rating.visitAverage;
            float ratingDifference = Mathf.Abs(displayAverage - _selectedRating);
            string conversationId = ratingDifference >= 1f ? visitConvGradeResultConfigKey : VisitConvGradeResultLikeMostConfigKey;

            ConversationConfigData conversation = conversationConfigModel.GetConfig(conversationId, true);
            if (conversation == null)
            {
                Logger.LogError("VisitHandler", "GLD: no conversation with id: " + conversationId);
                return;
            }
            // The first line is titled with the host name, and the {AverageVisitRank} placeholder
            // in its text is replaced by the average formatted with the GradesTable parameter,
            // which defaults to an empty string.
            conversation.lines[0].title = visitSharedModel.currentVisitData.hostName;
            conversation.lines[0].text = conversation.lines[0].text.Replace("{AverageVisitRank}", VisitGrades.GradeToString(displayAverage, visitParameterConfigModel.GetString("GradesTable", string.Empty)));
            conversationController.DoConversation(conversation, autoOpen);
        }

        private void ShowSelfieConversation(bool autoOpen = false)
        {
            // The selfie conversation has two variants: one after a successful borrow and one when
            // nothing was borrowed.
            string configKey = _didBorrow ? visitConvSelfieConfigKey : visitConvSelfieNoBorrowConfigKey;
            ConversationConfigData conversation = conversationConfigModel.GetConfig(configKey, true);
            if (conversation == null)
            {
                Logger.LogError("VisitHandler", "GLD: no conversation with id: " + configKey);
                return;
            }

            conversationController.DoConversation(conversation, autoOpen);
        }

        private void SetAlreadyVisitedConversation (bool autoOpen = false)
        {
            ConversationConfigData conversation = conversationConfigModel.GetConfig(alreadyVisitedConvConfigKey, true);
            if (conversation == null)
            {
                Logger.LogError("VisitHandler", "GLD: no conversation with id:" + alreadyVisitedConvConfigKey);
                return;
            }

            conversationController.DoConversation(conversation, autoOpen);
        }

        public void ShowInviteFriend(bool autoOpen = false)
        {
            ConversationConfigData conversation = conversationConfigModel.GetConfig(addFriendConvConfigKey, true);
            if (conversation == null)
            {
                // Unlike the other steps, a missing friend-request config is only logged as a
                // warning.
                Logger.LogWarning("VisitHandler", "GLD: no conversation with id: " + addFriendConvConfigKey);
                return;
            }
            conversationController.DoConversation(conversation, autoOpen);
        }

        /// <summary>
        /// Done leads to the friend request when the host is random and the guest has not been
        /// asked yet. Otherwise it shows the options collapsed, because autoOpen is false, and
        /// brings back the exit button. The request is offered once per visit.
        /// </summary>
        private void HandleDoneOption()
        {
            if (_isRandom && !_didAskToAddFriend)
            {
                ShowConversation(ConversationType.friendRequest, true);
            }
            else
            {
                ShowConversation(ConversationType.options, false);
                ToggleNavigationButton(true);
            }
        }

        //////////////////////////////////////////////////////

        private void HandleOnConversationCompleteEvent (string result)
        {
            // Moves the flow on according to the step that just completed. Some steps hand control
            // to other handlers instead of showing the next conversation.
            switch (_conversationType)
            {
                case ConversationType.welcome:
                case ConversationType.alreadyVisited:
                    // After the opening conversation, a new visit goes straight to the selfie and
                    // a repeat visit goes to the options.
                    if(_canSelfie){
                        ShowConversation(ConversationType.selfie, true);
                    }else{
                        ShowConversation(ConversationType.options, true);
                    }
                    break;

                case ConversationType.options:
                    switch (result) {
                        case VisitOptions.Grade:
                            ShowConversation(ConversationType.question, true);
                            break;
                        
                        case VisitOptions.Borrow:
                            // Borrowing hands control to the inventory panel. The flow resumes in
                            // OnToggleCloset when the panel closes.
                            inventoryOpenClose.OpenPanel();
                            break;

                        case VisitOptions.Done:
                            HandleDoneOption();
                            break;
                    }
                    break;

                case ConversationType.question:
                    // The chosen answer is parsed into a grade and held until the response
                    // conversation completes.
                    _selectedRating = VisitGrades.StringToGrade(result);
                    ShowConversation(ConversationType.response, true);
                    break;

                case ConversationType.response:
                    // The grade is stored and sent only once the response conversation finishes.
                    // Setting _didGrade drops the Grade button from the next options.
                    _didGrade = true;
                    visitSharedModel.SetGrade(_selectedRating);
                    visitService.SendGradeToServer(_hostId, _selectedRating);
                    ShowConversation(ConversationType.options, true);
                    break;
                    
                case ConversationType.selfie:
                    // The flow resumes in OnSelfieDialogClosed once the VisitMessage modal closes.
                    TakeSelfie();
                    break;
                
                case ConversationType.friendRequest:
                    _didAskToAddFriend = true;
                    // Only a "yes" result sends the invite. Any other answer still marks the guest
                    // as asked, so the request is not offered again.
                    if (result == "yes")
                    {
                        relationInviteRequestSignal.Dispatch(visitSharedModel.currentVisitData.hostId, true, visitService.VisitData.playerState);
                    }
                    ToggleNavigationButton(true);
                    ShowConversation(ConversationType.options, false);
                    break;
            }
        }   

        private void OnUserDetailsReady (SocialUserDetails details)
        {
			// The host name is replaced only if the details are for the requested friend id and
			// carry a name. The sequence starts on any details event, matching or not.
			if(details.id == _friendFacebookId && !details.name.IsNullOrEmpty()){
				visitSharedModel.SetHostName(details.name);
			}
			StartVisitSequence();
        }

        private void OnBorrowItemDone (BorrowData borrow, bool success)
        {
            // A failed borrow leaves the panel open and _didBorrow unchanged, so the selfie
            // variant is unaffected.
            if(success)
            {
                _didBorrow = true;
                inventoryOpenClose.ClosePanel();
            }
        }

        private void OnToggleCloset(bool open, Vector3 pos)
        {
            // Only close events matter. After grading, closing the closet goes through
            // HandleDoneOption; before grading, it reopens the options.
            if (!open)
            {
                if (_didGrade)
                {
                    HandleDoneOption();
                }
                else
                {
                    ShowConversation(ConversationType.options, true);
                }
            }
        }

        public void TakeSelfie()
        {
            // The capture's outcome comes back through the promise: success goes to
            // OnTakeSelfieDone and failure goes to OnTakeSelfieFailed.
            selfieController.TakeSelfie().Done(OnTakeSelfieDone, OnTakeSelfieFailed);
        }

        private void OnTakeSelfieDone(Texture2D texture)
        {
            // Stores the selfie and the visit date, then opens the selfie panel. The image upload
            // waits until the visit details upload completes, and it is keyed by
            // currentVisitData.id. Image upload errors are logged.
            visitSharedModel.selfieTexture = texture;
            visitSharedModel.SetVisitDate();
            openVisitSelfiePanelSignal.Dispatch(visitSharedModel.currentVisitData);
            Logger.LogWarning("start upload visit details");
            visitService.UploadVisitDetails(visitSharedModel.currentVisitData).Done((result) =>
            {
                Logger.LogWarning("Upload details is done, result: "+result);
                visitService.UploadImage(visitSharedModel.currentVisitData.id, texture).Done((imageUrl) =>
                {   
                    Logger.LogWarning("Image uploaded successfully to url: " + imageUrl);
                },ex =>
                {
                    Logger.LogError(ex.ToString());
                });
            });
        }

        private void OnTakeSelfieFailed(Exception ex)
        {
        }

        private void OnSelfieDialogClosed(string modalId)
        {
            // Only the VisitMessage modal returns the flow to the options. Other modals closing
            // are ignored.
            if (modalId.Equals(VisitMessage.pathToResource))
            {
                ShowConversation(ConversationType.options, true);
            }
        }

        //////////////////////////////////////////////////////

        private void ExitButton_OnSwitchScene()
        {
            // Reports the ended visit. Friend means the relation status is FBFriend. The rating is
            // 0 if the guest never graded, the type is "random" or "regular", and the borrow count
            // is 1 or 0. In the tutorial, fixed data is sent instead.
            if (visitService.VisitData != null)
            {
                RelationSharedData relationData = relationModel.GetSharedItem(_hostId);
                bool isFriend = false;
                if (relationData != null)
                {
                    isFriend = relationData.status == RelationStatus.FBFriend;
                }
                VisitEndedData data = new VisitEndedData(_hostId, isFriend, _selectedRating, "Visit", _isRandom ? "random" : "regular", _didBorrow ? 1 : 0);
                friendVisitEndedSignal.Dispatch(data);
            }
            else if(tutorialStateModel.IsVisitutorialActive){
                VisitEndedData data = new VisitEndedData("Jade", false, VisitGrades.A, "Visit", "tutorial", 1);
                friendVisitEndedSignal.Dispatch(data);
            }

            // In this file only OnTakeSelfieDone calls SetVisitDate. A visit left without a selfie
            // therefore keeps an empty date, and its current visit data is dropped.
            if (visitSharedModel.currentVisitData != null && visitSharedModel.currentVisitData.visitDate.IsNullOrEmpty()){
                visitSharedModel.currentVisitData = null;
            }
        }
    }
}
