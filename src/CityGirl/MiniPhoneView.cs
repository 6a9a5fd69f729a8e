/*
 * Controls the mini phone HUD widget: it fades the widget in and out through a CanvasGroup, turns
 * game events into on-screen notifications and opens the full phone on the matching screen when
 * one is clicked. Visibility depends on CanShowMiniPhone, which requires the current scene not to
 * be "Visit", the party wizard to be inactive and no inner popup to have hidden HUD elements. Most
 * show paths also require the tutorial not to be mandatory. Party, invitation and mission events
 * build a NotifData and pass it through ShowNotification, which filters by tutorial state before
 * handing it to the notifications manager.
 */
using strange.extensions.command.impl;
using System;
using TabTale.Monetization;
using strange.extensions.injector.api;
using strange.extensions.command.api;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using TabTale;
using strange.extensions.signal.impl;
using UnityEngine.UI;
using Object = System.Object;

//// Generator '_File_Header.cs'
using UnityEngine;
using System;

//// Generator '_File_Footer.cs'

//// Template '_UXML_UserScript.cs'
namespace TabTale.CityGirl
{
    public class MiniPhoneView : GameView
    {
        /*Package import:    'TabTale', */
        /*Import:            'TabTale.DataProviders', */
        /*Import:            'System', */
        /*Import:            'TabTale.Monetization', */
        /*Import:            'UnityEngine.UI', */
        /*Import:            'System.Collections', */
        /*Namespace:         'TabTale.CityGirl', */
        #region Dependencies

        [Inject]
        public NpcConfigModel npcConfigModel { get; set; }
	
        [Inject]
        public OpenPhoneSignal openPhoneSignal { get; set; }
        
        [Inject]
        public PhoneCloseCompleteSignal phoneCloseCompleteSignal { get; set; }

        [Inject] 
        public InnerPopUpHideHudElementsSignal innerPopUpHideHudElementsSignal { get; set; }
        [Inject]
        public MissionNotificationSignal missionNotificationSignal { get; set; }
        [Inject]
        public RelationLiveNotificationSignal relationNotificationSignal { get; set; }
        [Inject]
        public PartyInvitationNotificationSignal partyInvitationNotificationSignal { get; set; }
        [Inject]
        public PartyIsReadyNotificationSignal partyIsReadyNotificationSignal { get; set; }
        [Inject]
        public OpenPhoneCallSignal openPhoneCallSignal { get; set; }
   
        [Inject]
        public TutorialStateModel tutorialStateModel { get; set; }

        [Inject]
        public TabTale.SceneManager.ISceneManager sceneManager { get; set; }
    
        
        [Inject]
        public PartyCreateService partyService { get; set; }
        
        [Inject]
        public PartyCanceledSignal partyCanceledSignal { get; set; }
        
        [Inject]
        public PartyCreationDoneSignal partyCreationDoneSignal { get; set; }
        
        [Inject]
        public PartyAcceptanceDoneSignal partyAcceptanceDoneSignal { get; set; }
        
        [Inject]
        public TutorialFinishedSignal tutorialFinishedSignal { get; set; }
        
        
        [Header("References:")]
        public CanvasGroup canvasGroup;
        public MiniPhonePendingItemsView pendingItemsView;
        public PhoneNotificationsManager notificationsManager;

        [Header("Prefabs:")] 
        public Sprite friendIconSprite;
        public Sprite partyIconSprite;

        #endregion

        /// <summary>
        /// Cleared while an inner popup asks HUD elements to hide and set again when it stops;
        /// CanShowMiniPhone returns false while it is false.
        /// </summary>
        private bool _isEnabled = true;
        
      

        /// <summary>
        /// Awake only hides; Start then decides whether to show, using the same scene, wizard,
        /// popup and mandatory-tutorial tests as RefreshMiniphoneView.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            
            // start with the mini phone hidden
            HideMiniPhone();
        }

        /// <summary>
        /// Party creation and party acceptance share OnPartyCreationDone, while phone close, party
        /// cancel and tutorial end all lead to RefreshMiniphoneView.
        /// </summary>
        protected override void AddListeners()
        {
            phoneCloseCompleteSignal.AddListener(RefreshMiniphoneView);
            // The notifications manager uses C# events rather than signals, so these two handlers
            // are attached with += and must be detached with -= in RemoveListeners.
            notificationsManager.OnNotificationClick += HandleOnNotificationClick;
            notificationsManager.OnNotificationReceived += HandleNotificationRecieved;
            innerPopUpHideHudElementsSignal.AddListener(OnInnerPopupHideElement);
            tutorialFinishedSignal.AddListener(OnTutorialEnded);
            relationNotificationSignal.AddListener(ShowFriendNotification);
            partyInvitationNotificationSignal.AddListener(ShowPartyInviteNotification);
            partyIsReadyNotificationSignal.AddListener(ShowPartyNotification);
            missionNotificationSignal.AddListener(ShowMissionNotification);
            partyCanceledSignal.AddListener(RefreshMiniphoneView);
            partyCreationDoneSignal.AddListener(OnPartyCreationDone);
            partyAcceptanceDoneSignal.AddListener(OnPartyCreationDone);
        }


        protected override void RemoveListeners()
        {
            phoneCloseCompleteSignal.RemoveListener(RefreshMiniphoneView);
            notificationsManager.OnNotificationClick -= HandleOnNotificationClick;
            innerPopUpHideHudElementsSignal.RemoveListener(OnInnerPopupHideElement);
            notificationsManager.OnNotificationReceived -= HandleNotificationRecieved;
            relationNotificationSignal.RemoveListener(ShowFriendNotification);
            partyInvitationNotificationSignal.RemoveListener(ShowPartyInviteNotification);
            partyIsReadyNotificationSignal.RemoveListener(ShowPartyNotification);
            missionNotificationSignal.RemoveListener(ShowMissionNotification);
            partyCanceledSignal.RemoveListener(RefreshMiniphoneView);
            partyCreationDoneSignal.RemoveListener(OnPartyCreationDone);
            partyAcceptanceDoneSignal.RemoveListener(OnPartyCreationDone);
            tutorialFinishedSignal.RemoveListener(OnTutorialEnded);
        }

        private void OnTutorialEnded(string tutorialId)
        {
            RefreshMiniphoneView();
        }

        private void OnPartyCreationDone(PartyData data)
        {
            RefreshMiniphoneView();

        }
        
        /// <summary>
        /// Only ever shows: when the tests fail nothing is hidden, so a phone that is already
        /// visible stays as it is.
        /// </summary>
        private void RefreshMiniphoneView()
        {
            if (CanShowMiniPhone() && !tutorialStateModel.IsTutorialMandatory)
                SetActive(true);
        }


        protected override void Start()
        {
            base.Start();

            if (CanShowMiniPhone() && !tutorialStateModel.IsTutorialMandatory)
            {
                ShowMiniPhone();
            }
        }

        private bool CanShowMiniPhone()
        {
            // Compares the scene name as a string, so any scene whose name is not exactly "Visit"
            // counts as allowed.
            return sceneManager.CurrentScene != "Visit" && !partyService.IsPartyWizardActive && _isEnabled;
        }

        /// <summary>
        /// Shows the phone on any received notification, without the tutorial or CanShowMiniPhone
        /// tests used on the other show paths.
        /// </summary>
        private void HandleNotificationRecieved(NotifData notif)
        {
            SetActive(true);
        }

        private void HandleOnNotificationClick(NotifData notif)
        {
            // Clicks on a notification are ignored while the phone is faded out, as judged by
            // IsVisible reading the CanvasGroup alpha.
            if (!IsVisible)
                return;
            // Friend, PartyReady and PartyInvitation each open the phone on their own screen and
            // hide the mini phone; Mission opens a phone call for the mission stored in extraData;
            // any other type does nothing.
            switch (notif.type)
            {
                case NotifData.Types.Friend:
                    OnFriendNotificationClick();
                    break;
                case NotifData.Types.PartyReady:
                    OnPartyNotificationClick();
                    break;
                case NotifData.Types.PartyInvitation:
                    OnPartyInvitationNotificationClick();
                    break;
                case NotifData.Types.Mission:
                    OnMissionNotificationClick(notif);
                    break;
                default:
                    break;
            }
        }

        #region shows

        private void ShowFriendNotification()
        {
        }
        /// <summary>
        /// Filters in order: no notification is shown while the "CreateParty" tutorial is in
        /// progress, while any tutorial is active in the current scene, or while CanShowMiniPhone
        /// is false; only after all three checks does the notifications manager receive it.
        /// </summary>
        private void ShowNotification(NotifData notif)
        {
            if (tutorialStateModel.IsTutorialInProgress("CreateParty"))
            {
                return;
            }
            if (tutorialStateModel.IsTutorialActiveInCurrentScene)
            {
                return;
            }
            if (!CanShowMiniPhone())
            {
                return;
            }
            notificationsManager.ShowNotification(notif);
        }

        private void ShowPartyNotification()
        {
            // Party and invitation notifications are also dropped during a mandatory tutorial,
            // before ShowNotification runs its own checks.
            if (tutorialStateModel.IsTutorialMandatory)
            {
                return;
            }
            // Both party notifications reuse the "PartyNotification" animation and differ only in
            // type and text; the type decides which screen a click opens.
            var notif = new NotifData();
            notif.type = NotifData.Types.PartyReady;
            notif.text = "Party Ready";
            notif.anim = "PartyNotification";
            ShowNotification(notif);
        }

        private void ShowPartyInviteNotification()
        {
            if (tutorialStateModel.IsTutorialMandatory)
            {
                return;
            }
            var notif = new NotifData();
            notif.type = NotifData.Types.PartyInvitation;
            notif.text = "Party Invitation";
            notif.anim = "PartyNotification";
            ShowNotification(notif);
        }

        private void ShowMissionNotification(MissionData mission)
        {
            // The NPC config is looked up only to validate the caller; when it is missing, an
            // error is logged and no notification is shown.
            var npcConfigData = npcConfigModel.GetConfig(mission.GetCallNpc(), true);
            if (npcConfigData  == null)
            {
                Logger.LogError("MiniPhoneView", "ShowMissionNotification cannot find npc id " + mission.GetCallNpc() + " in GLD");
                return;
            }
            var notif = new NotifData();
            notif.type = NotifData.Types.Mission;
            notif.sprite = mission.CreateCallNpcThumb();
            notif.anim = "Call";
            // The mission is carried in extraData so that OnMissionNotificationClick can cast it
            // back and dispatch the phone call.
            notif.extraData = mission;
            ShowNotification(notif);
        }

        #endregion

        #region on clicks

        public void OnPartyClick()
        {
            // Each open-phone click dispatches the target screen and then hides the mini phone,
            // which also deactivates its GameObject through SetActive(false).
            openPhoneSignal.Dispatch(PhoneModalView.Screens.UpcomingParties);
            SetActive(false);
        }

        public void OnPlayClick()
        {
            openPhoneSignal.Dispatch(PhoneModalView.Screens.MainMenu);
            SetActive(false);
        }

        public void OnFriendNotificationClick()
        {
            openPhoneSignal.Dispatch(PhoneModalView.Screens.MyGirls);
            SetActive(false);
        }

        public void OnPartyNotificationClick()
        {
            openPhoneSignal.Dispatch(PhoneModalView.Screens.UpcomingParties);
            SetActive(false);
        }

        public void OnPartyInvitationNotificationClick()
        {
            openPhoneSignal.Dispatch(PhoneModalView.Screens.PartyInvitations);
            SetActive(false);
        }

        private void OnMissionNotificationClick(NotifData notif)
        {
            // Unlike the other clicks, this one leaves the mini phone shown.
            if (notif != null)
            {
                var mission = notif.extraData as MissionData;
                openPhoneCallSignal.Dispatch(mission);
            }
        }



        #endregion

        /// <summary>
        /// Sets both the CanvasGroup state and the GameObject's active state, so SetActive(false)
        /// deactivates the GameObject rather than only fading it out.
        /// </summary>
        private void SetActive(bool val)
        {
            if (val)
            {
                ShowMiniPhone();
            }
            else
            {
                HideMiniPhone();
            }
            gameObject.SetActive(val);

        }

        private void ShowMiniPhone()
        {
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;

            // Each show refreshes the pending items view, so its counts are current whenever the
            // phone appears.
            RefreshPendingCount();
        }

        private void HideMiniPhone()
        {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
        }

        public bool IsVisible
        {
            // An exact comparison works here because the only alpha values this class writes are 1
            // and 0.
            get { return canvasGroup.alpha == 1; }
        }

        private void OnInnerPopupHideElement(bool hide, string tag)
        {
            // When hide is true the phone is disabled; when it is false the phone is re-enabled
            // and shown only if the usual scene, wizard and mandatory-tutorial tests pass.
            _isEnabled = hide ? false : true;

            if (hide)
            {
                HideMiniPhone();
            }
            else if(CanShowMiniPhone() && !tutorialStateModel.IsTutorialMandatory)
            {
                ShowMiniPhone();
            }
        }


        private void RefreshPendingCount()
        {
            pendingItemsView.RefreshView();
           
           
        }

    }
}
