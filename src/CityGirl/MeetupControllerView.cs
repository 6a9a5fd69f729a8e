/*
 * Runs a meetup scene. Awake hides any visit-log button and shows the avatars holder. Start looks
 * up the current meetup's conversation and plays it. When the conversation completes, a "Success"
 * answer ends the meetup and records it for after the reload. Every answer reloads the current
 * scene after 2 seconds, and that delayed call is cancelled on unregister.
 */
using System;
using strange.extensions.mediation.impl;
using TabTale.SceneManager;
using UnityEngine;

namespace TabTale.CityGirl
{
	public class MeetupControllerView : GameView
    {
        public GameObject avatrsHolder;
        public ConversationController conversationController; 

        [Inject] public ConversationConfigModel conversationConfigModel { get; set; }
        [Inject] public MeetupStateModel meetupStateModel { get; set; }
        [Inject] public MissionStateModel missionStateModel { get; set; }
        [Inject] public ISceneManager sceneManager { get; set; }

        protected override void Awake()
        {
            base.Awake();
            var openVisitLogButton = FindObjectOfType<OpenVisitLogButton>();
            if (openVisitLogButton != null)
            {
                openVisitLogButton.gameObject.SetActive(false);
            }
            avatrsHolder.SetActive(true);
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            conversationController.OnConversationCompleteEvent += OnConversationComplete;
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            conversationController.OnConversationCompleteEvent -= OnConversationComplete;
        }

        protected override void Start()
        {
            base.Start ();

            // Requires meetupStateModel.currentMeetup and its config to be available at Start.
            StartConversation(meetupStateModel.currentMeetup.GetConfig().conversationId);            
        }

        void StartConversation(String convID)
        {
            var convConfig = conversationConfigModel.GetConfig(convID); 
            // For an unknown id it logs and returns, and no conversation is started.
            if(convConfig == null)
            {
                Logger.LogError("MeetupControllerView", "StartConversation cannot find conversation " + convID);
                return;
            }

            conversationController.SetNPCs(convConfig);
            conversationController.DoConversation(convConfig, false);
            conversationController.MoveCamaraToConversation(false);
        }

        void OnConversationComplete(String answer)
        {
            // Any other answer skips ending the meetup but still reloads the scene.
            if (answer == "Success")
            {
                var currentMeetupId = meetupStateModel.currentMeetup.id; // need to save value since we end the meetup
                meetupStateModel.EndMeetup();
                missionStateModel.SetMeetupSucessForAfterReload(currentMeetupId);
            }
            
            // Tied to gameObject so that LeanTween.cancel in OnUnRegister removes the pending
            // reload.
            LeanTween.delayedCall(gameObject, 2, Reload);
        }

        void Reload()
        {
            // Reloads by switching to the scene that is already current.
            sceneManager.SwitchScene(sceneManager.CurrentScene);
        }
        
        protected override void OnUnRegister()
        {
            LeanTween.cancel(gameObject);
            base.OnUnRegister();
        }
        
    }
}
