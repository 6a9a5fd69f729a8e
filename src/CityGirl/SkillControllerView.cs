/*
 * Drives the skill scene's loop. An opening conversation picks a skill, and the working stage then
 * shows the progress bar and the active action buttons. Completed actions pop skill-point pickups
 * into the bar, and a full bar levels the skill up and opens the level-up modal.
 * FinishedSkillPanelClosedSignal returns the flow to the conversation. SkillSceneView owns the
 * buttons, camera and bar; this class reacts to their events and updates SkillStateModel and
 * MissionStateModel. While a tutorial is active in the scene, the automatic first chat and the
 * opening of action buttons are skipped.
 */
using System;
using System.Linq;
using strange.extensions.mediation.impl;
using UnityObject = UnityEngine.Object;
using UnityEngine;
using TabTale.SceneManager;

namespace TabTale.CityGirl
{
	public class SkillControllerView : GameView
	{
		public ConversationController conversationController;
		public SkillSceneView skillSceneView;

		/// <summary>
		/// Both events start with an empty handler, so OnCollectComplete can raise them without a
		/// null check.
		/// </summary>
		public event Action OnCollectCompleteEvent = () => {};
		public event Action OnProgressBarFilledEvent = () => {};

		[Inject]
		public ISceneManager sceneManager { get; set; }

		[Inject]
		public IModalityManager modalityManager { get; set; }

		[Inject]
		public PlayerStateModel playerStateModel { get; set; }

		[Inject]
		public MissionStateModel missionStateModel { get; set; }

		[Inject]
		public RewardConfigModel rewardConfigModel { get; set; }

		[Inject]
		public NpcConfigModel npcConfigModel { get; set; }

		[Inject]
		public TextConfigModel textConfigModel { get; set; }

		[Inject]
		public IGeneralDialogService generalDialogService { get; set; }

		[Inject]
		public PopPickupRewardsSignal popPickupRewardsSignal{ get; set; }

		[Inject]
		public SkillStateModel skillStateModel { get; set; }

		[Inject]
		public FinishedSkillPanelClosedSignal finishedSkillPanelClosedSignal{ get; set; }

		[Inject]
		public TutorialStateModel tutorialStateModel{ get; set; }

		protected override void Start()
		{
			base.Start ();
			// Relies on skillSceneView having built its button dictionary in its own Awake;
			// RemoveListeners undoes this subscription.
			skillSceneView.SubscribeToButtonEvents (OnActionFill, OnActionComplete);
			if (!tutorialStateModel.IsTutorialActiveInCurrentScene) {
				StartFirstChat(false);
			}
		}		

		protected override void AddListeners()
		{
			base.AddListeners ();
			finishedSkillPanelClosedSignal.AddListener (OnLevelUpModalClosed);
			popPickupRewardsSignal.AddListener (OnPopPickupRewards);
			skillSceneView.progressBar.OnValueUpdateCompleteEvent += OnCollectComplete;
		}

		protected override void RemoveListeners()
		{
			skillSceneView.UnsubscribeFromButtonEvents (OnActionFill, OnActionComplete);
			finishedSkillPanelClosedSignal.RemoveListener (OnLevelUpModalClosed);
			popPickupRewardsSignal.RemoveListener (OnPopPickupRewards);
			skillSceneView.progressBar.OnValueUpdateCompleteEvent -= OnCollectComplete;
			// Also drops the conversation handler in case the view goes away while a conversation
			// started by SetupConversation is pending; removing a handler that is not attached
			// does nothing.
			conversationController.OnConversationCompleteEvent -= OnFirstConversationComplete;
			base.RemoveListeners ();
		}

		protected override void OnUnRegister()
		{
			// Cancels LeanTween tweens on this object so none keep running after unregistering.
			LeanTween.cancel (gameObject);
			base.OnUnRegister ();
		}

		void StartFirstChat(bool expand = false)
		{
			skillSceneView.PrepareScene ();
			SetupConversation (expand);
		}

		public void StartSkill(string skillId)
		{
			skillStateModel.StartSkill (skillId);
			DoWorkingStage ();
		}

		void DoWorkingStage()
		{
			ShowWorkingHud ();
			skillSceneView.SetNpcWorking ();
			// In a tutorial only the HUD and NPC state are set, and buttons and camera are left to
			// the tutorial.
			if (tutorialStateModel.IsTutorialActiveInCurrentScene) {
				return;
			}
			var actions = skillStateModel.GetActiveActions ();
			actions.ForEach (item => OpenAction(item));
			// Must run after the buttons above are opened, because it centres on the ids recorded
			// as visible.
			skillSceneView.FocusCameraOnActionZone ();
			 // A bar that is already full on entering the working stage goes straight to level-up.
			 if(skillSceneView.progressBar.IsFull)
			{
				DoFinishSkillLevel ();
			}
		}

		void ShowWorkingHud()
		{
			// Skips re-initialising the bar when it is already showing, so its current value is
			// not overwritten.
			if (skillSceneView.progressBar.IsOpen) return;
			skillSceneView.SetProgressBarData (skillStateModel.currentSkill.progress, skillStateModel.GetProgressBarSize(), skillStateModel.currentSkill);
			skillSceneView.ShowProgressBar ();
		}

		void OpenAction(ActionButtonStateData dataItem)
		{
			skillSceneView.OpenActionButtonView (dataItem.id, dataItem.GetCost(), dataItem.GetText(), null, null, dataItem.progress);
		}

		void OnFirstConversationComplete(string answerId)
		{
			// Unsubscribes first so the next SetupConversation can subscribe again without
			// doubling the handler.
			conversationController.OnConversationCompleteEvent -= OnFirstConversationComplete;
			var skillData = skillStateModel.GetSkill (answerId);
			// An answer id that names a skill starts that skill; any other answer reruns the
			// conversation.
			if (skillData != null) {
				StartSkill (answerId);
			} else {
				SetupConversation (false);
			}
		}

		void OnActionFill(ActionButtonView actionView)
		{
			skillStateModel.ActionButtonFillUpdated(actionView.id);
		}

		void OnActionComplete(ActionButtonView actionView)
		{
			var actionModel = skillStateModel.GetActionData(actionView.id);
			// Pops a pickup from the button's position worth the action's progress-bar reward,
			// tagged with the current skill id. OnCollectComplete is wired to the bar's
			// OnValueUpdateCompleteEvent.
			skillSceneView.PopPickUp(actionView.transform.position, actionModel.GetProgressBarReward(), skillStateModel.currentSkill.id);
		}

		void OnCollectComplete()
		{
			// Not yet at the next level: notify listeners and reopen actions. Otherwise hide the
			// buttons and finish the level.
			if (!skillStateModel.IsProgressForNextLevelComplete ()) {
				OnCollectCompleteEvent ();
				if (!tutorialStateModel.IsTutorialActiveInCurrentScene) {
					OpenNextActions ();
				}
			} else {
				OnProgressBarFilledEvent ();
				skillSceneView.HideActionButtons ();
				DoFinishSkillLevel ();	
			}
		}

		void OpenNextActions()
		{
			SkillData currentSkill = skillStateModel.currentSkill;
			// Reopens every active action; OpenActionButtonView ignores buttons already showing,
			// so only newly unlocked ones appear.
			var openLocked = currentSkill.currentActions.Where((item) => item.isActive);
			foreach (var lockedButtonToOpen in openLocked) {
				OpenAction (lockedButtonToOpen);
			}
		}

		void OnLevelUpModalClosed()
		{
			StartFirstChat (false);
		}

		void OnPopPickupRewards(PickupRewardData pickupData)
		{
			foreach (var reward in pickupData.rewards) {
				// Only SkillPoints rewards are popped here; rewards of other types are ignored by
				// this handler.
				if (reward.type == "SkillPoints") {
					skillSceneView.PopPickUp (pickupData.origin, reward);
				}
			}
		}			

		void SetupConversation(bool expand)
		{
			ConversationConfigData conversationModel = skillStateModel.CreateConversation (sceneManager.CurrentScene);
			// With no conversation, nothing starts and no completion handler is attached.
			if (conversationModel == null)
			{
				return;
			}
			conversationController.OnConversationCompleteEvent += OnFirstConversationComplete;
			conversationController.DoConversation (conversationModel, expand);
		}

		void DoFinishSkillLevel()
		{
			skillSceneView.HideProgresBar ();
			skillSceneView.HideActionButtons ();
			skillSceneView.SetNpcIdle ();
			// LevelUp runs before UpdateSkill so the mission model receives the raised level.
			skillStateModel.LevelUp ();
			missionStateModel.UpdateSkill (skillStateModel.currentSkill.id, skillStateModel.currentSkill.level);
			modalityManager.Add (
				new AppModalHandle<SkillData>("Skills/SkillLevelUpPanel", skillStateModel.currentSkill), false);
		}			
	}
}
