/*
 * Runs one tutorial step as a StrangeIoC command. Execute keeps the command alive, finds the scene
 * helpers and applies the step's UI element rules. If the step's end mission can already be
 * collected, it waits for that collect; otherwise it runs DoExecute. A derived step calls
 * ExecuteFinalStep when its goal is met, which either waits for the end mission to be collected or
 * dispatches the step-ended signal. The stop and deactivate signals instead lead to Cleanup and
 * Release, and the scene references and help queues filled at the start are shared by every
 * helper.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.command.impl;
using System.Collections.Generic;
using TabTale;
using TabTale.CityGirl;

namespace TabTale.CityGirl
{
	
	public abstract class TutorialStepCommand : Command
	{
		#region Fields
		/// <summary>
		/// Always set after GetSceneObjects, because a new object with this component is created
		/// when the scene has none.
		/// </summary>
		protected TutorialHandManager _handManager;
		protected UiElementsManager _elementsManager;
		protected ConversationController _conversationController;
		protected TutorialTooltipView _tooltipView;
		protected GestureController _gestureController;
		protected MissionsSidePanelView _missionPanelView;
		/// <summary>
		/// Set only in debug builds by DebugStepName, yet ShowTooltip uses it as the log tag in any
		/// build.
		/// </summary>
		private string _debugStepName;
		/// <summary>
		/// Position in _conversationHelpIdList that ShowHelpConversation shows; it starts at 0 and
		/// changes only through ShowHelpConversation(int) or a derived class.
		/// </summary>
		protected int _currentHelpConvIndex;
		/// <summary>
		/// Tooltip text ids in configured order; each ShowTooltip call takes one off the front.
		/// </summary>
		private Queue<string> _tooltipTextIdQueue    = new Queue<string>();
		/// <summary>
		/// Kept as a list rather than a queue so a help conversation can be picked by index and
		/// shown again.
		/// </summary>
		private List<string> _conversationHelpIdList = new List<string>();
		#endregion

		#region Constructor
		protected TutorialStepCommand() {}
		#endregion

		#region Inject
		[Inject]
		public DeactivateTutorialstepSignal    deactivateTutorialstepSignal { get; set; }
		[Inject]
		public TutorialStateModel              tutorialStateModel           { get; set; }
		[Inject]
		public TutorialStepConfigData          tutorialStepData             { get; set; }
		[Inject]
		public TutorialStepEndedSignal         tutorialStepEndedSignal      { get; set; }
		[Inject]
		public UserChangeStopTutorialSignal    userChangeStopTutorialSignal { get; set; }
		[Inject]
		public TutorialStepInitSceneEndedSignal           initTutorialStepEndedSignal { get; set; }
		[Inject]
		public ConversationConfigModel         conversationConfigModel      { get; set; }
		[Inject]
		public TextConfigModel                 textConfigModel              { get; set; }
		[Inject]
		public TutorialStepBackSignal          tutorialStepBackSignal       { get; set; }
		[Inject]
		public EndMissionRequestSignal         endMissionRequestSignal      { get; set; }
		[Inject]
		public MissionStateModel               missionStateModel            { get; set; }
		[Inject]
		public ToggleMissionViewSignal         openMissionViewSignal        { get; set; }
		#endregion

		#region Debug
		/// <summary>
		/// Uses the last dot-separated part of ToString as the class name, so step index 3 and a
		/// class ending in ".FindShop" give "3:FindShop". This assumes an object named "StepText"
		/// carries a Text component.
		/// </summary>
		private void DebugStepName()
		{
			string[] strings = this.ToString().Split('.');
			string className = strings[strings.Length-1];
			_debugStepName = tutorialStepData.index + ":" + className;
			
			GameObject stepTextObj = GameObject.Find("StepText");
			if (stepTextObj != null)
			{
				stepTextObj.GetComponent<Text>().text = _debugStepName;
			}
		}

		public void DebugHideStepName()
		{
			GameObject stepTextObj = GameObject.Find("StepText");
			if (stepTextObj != null)
			{
				stepTextObj.GetComponent<Text>().text = string.Empty;
			}
		}
		#endregion

		#region Setup
		/// <summary>
		/// Only the hand manager is created when missing. The other references may stay null, and
		/// the UI element helpers other than UpdateUIElements use the elements manager without
		/// checking.
		/// </summary>
		private void GetSceneObjects()
		{
			_handManager = GameObject.FindObjectOfType<TutorialHandManager>();
			if (_handManager == null)
			{
				GameObject obj = new GameObject();
				_handManager = obj.AddComponent<TutorialHandManager>();
				obj.name = "TutorialHandManager";
			}

			_conversationController = GameObject.FindObjectOfType<ConversationController>();
			_tooltipView            = GameObject.FindObjectOfType<TutorialTooltipView>();
			_elementsManager        = GameObject.FindObjectOfType<UiElementsManager>();
			_gestureController      = GameObject.FindObjectOfType<GestureController>();
			_missionPanelView       = GameObject.FindObjectOfType<MissionsSidePanelView>();
		}
		#endregion

		#region Run Command
		/// <summary>
		/// Sealed, so derived steps customise through DoExecute. Retain keeps the command alive
		/// after Execute returns, until Release in DeactivateStep, UserChangeStopCommand or
		/// TutorialStepEnded.
		/// </summary>
		public sealed override void Execute()
		{
			Retain(); //managed by strangeIoc
			GetSceneObjects();
			// UI rules are applied before the mission check, so they also hold while the step only
			// waits for a mission collect.
			UpdateUIElements();

			try
			{
				// The step body is skipped here. It ends once the player collects the already
				// finished end mission.
				if (!tutorialStepData.missionEndId.IsNullOrEmpty() &&
				    missionStateModel.IsMissionReadyForCollect(tutorialStepData.missionEndId))
				{
					openMissionViewSignal.Dispatch(tutorialStepData.missionEndId, true);
					WaitForMissionCollect();
					return;
				}
			}
			catch (System.Exception exception)
			{
				var detail = exception.ToString();
				if (tutorialStepData != null) detail += ", step index: " + tutorialStepData.index;

				Logger.LogError(detail);
			}
			
			DoExecute();
		}

		public virtual void DoExecute()
		{
			if (Debug.isDebugBuild)
			{
				DebugHideStepName();
				DebugStepName();
			}
			
			// Both listeners are removed again through RemoveListeners when Cleanup runs.
			userChangeStopTutorialSignal.AddListener(UserChangeStopCommand);
			deactivateTutorialstepSignal.AddListener(DeactivateStep);

			// Both help collections are filled each time this runs without being cleared first, so
			// a second call adds duplicate ids.
			CreateTooltipTextIdsQueue();
			CreateHelpConversationIdQueue();

			if (!tutorialStepData.scrollable)
			{
				DisableScrolling();
			}
			else
			{
				EnableScrolling();
			}
			ToggleMissionPanelView(true);

			// Activates the step's starting mission only if it is not already active, then opens
			// the mission view on it.
			if (!tutorialStepData.missionStartId.IsNullOrEmpty() &&
			    !missionStateModel.IsMissionActive(tutorialStepData.missionStartId))
			{
				missionStateModel.AddMissionToActiveMissions(tutorialStepData.missionStartId, true);
				openMissionViewSignal.Dispatch(tutorialStepData.missionStartId, true);
			}
		}
		
		private void DeactivateStep()
		{
			deactivateTutorialstepSignal.RemoveListener(DeactivateStep);
			
			Cleanup();
			Release();
		}
		
		/// <summary>
		/// The answer is ignored. The same conversation at _currentHelpConvIndex is shown again,
		/// and that subscribes this handler anew. The help therefore repeats until the index
		/// changes or Cleanup unsubscribes it.
		/// </summary>
		protected virtual void HandleHelpConversationComplete( string answerId )
		{
			if (_conversationController != null)
			{
				_conversationController.OnConversationCompleteEvent -= HandleHelpConversationComplete;
			}
			ShowHelpConversation();
		}
		
		protected void UserChangeStopCommand()
		{
			userChangeStopTutorialSignal.RemoveListener(UserChangeStopCommand);
			Cleanup();
			Release();
		}
		
		protected virtual void ExecuteFinalStep()
		{
			ExecuteFinalStep(0);
		}

		/// <summary>
		/// With an end mission the delay argument is not used; the step ends 1.1 seconds after the
		/// matching collect, in OnMissionCollect.
		/// </summary>
		protected virtual void ExecuteFinalStep(float delay)
		{
			Cleanup();
			userChangeStopTutorialSignal.RemoveListener(UserChangeStopCommand);


			if (!tutorialStepData.missionEndId.IsNullOrEmpty())
			{
				missionStateModel.UpdateTutorialStepMission(tutorialStepData.missionEndId);
				WaitForMissionCollect();
			}
			else
			{
				TutorialStepEnded(delay);
			}
		}

		private void WaitForMissionCollect()
		{
			endMissionRequestSignal.AddListener(OnMissionCollect);
			_missionPanelView.MissionToggleEvent += HandleMissionToggleEvent;
		}

		/// <summary>
		/// Only unsubscribes itself when the panel closes; it has no effect on ending the step.
		/// </summary>
		private void HandleMissionToggleEvent (bool isOpen)
		{
			if (!isOpen && _missionPanelView != null)
			{
				_missionPanelView.MissionToggleEvent -= HandleMissionToggleEvent;
			}
		}

		/// <summary>
		/// Collects of other missions are ignored, and the listener stays registered until the
		/// matching mission arrives.
		/// </summary>
		private void OnMissionCollect(string missionId, Vector3 origin)
		{
			if (missionId != tutorialStepData.missionEndId)
			{
				return;
			}
			endMissionRequestSignal.RemoveListener(OnMissionCollect);
			TutorialStepEnded(1.1f);
		}

		/// <summary>
		/// This Release balances the Retain in Execute on the normal completion path.
		/// </summary>
		private void TutorialStepEnded(float delay = 0)
		{
			tutorialStepEndedSignal.Dispatch(tutorialStepData.index, delay);
			Release();
		}
		#endregion

		/// <summary>
		/// Does not release the command or hide the tooltip; callers that end the step call Release
		/// themselves.
		/// </summary>
		public virtual void Cleanup()
		{
			EnableScrolling();
			if (Debug.isDebugBuild)
			{
				DebugHideStepName();
			}
			RemoveListeners();
			
			if (_handManager != null)
			{
				_handManager.HideActiveHand();
				LeanTween.cancel(_handManager.gameObject);
			}
			
			if (_conversationController != null)
			{
				_conversationController.Hide(true);
			}
		}

		protected virtual void RemoveListeners()
		{
			deactivateTutorialstepSignal.RemoveListener(DeactivateStep);
			userChangeStopTutorialSignal.RemoveListener(UserChangeStopCommand);
			if ( _conversationController != null )
			{
				_conversationController.OnConversationCompleteEvent -= HandleHelpConversationComplete;
			}
		}

		protected void StepBack()
		{
			Cleanup();
			tutorialStepBackSignal.Dispatch();
		}

		#region Scrolling
		protected void DisableScrolling()
		{
			if (_gestureController != null)
			{
				_gestureController.enabled = false;
			}
		}

		protected void EnableScrolling()
		{
			if (_gestureController != null)
			{
				_gestureController.enabled = true;
			}
		}
		#endregion

		#region UI Elements
		/// <summary>
		/// For example, with manager ids A, B, C and D, hidden [A], disabled [B] and enabled [C], A
		/// is hidden, B gets ShowElement(false) and C gets ShowElement(true). In a mandatory
		/// tutorial, A and D are then hidden too, since hidden ids stay in allIds.
		/// </summary>
		protected void UpdateUIElements()
		{
			if (_elementsManager == null)
				return;

			List<string> allIds = _elementsManager.GetAllIds();

			if (tutorialStepData.hiddenUIElements != null)
			{
				foreach (string elementID in tutorialStepData.hiddenUIElements)
				{
					HideUIElement(elementID);
				}
			}
			if (tutorialStepData.disabledUIElements != null)
			{
				foreach (string elementID in tutorialStepData.disabledUIElements)
				{
					allIds.Remove(elementID);
					DisableUIElement(elementID);
				}
			}

			if (tutorialStepData.enabledUIElements != null)
			{
				foreach (string elementID in tutorialStepData.enabledUIElements)
				{
					allIds.Remove(elementID);
					ShowUIElement(elementID);
				}
			}

			//hide UI elements unless specifically enabled, only during mandatory tutorial
			if (tutorialStateModel.IsTutorialMandatory)
			{
				foreach (string phase in allIds)
				{
					HideUIElement(phase);
				}
			}
		}

		protected void ShowAllUIElements()
		{
			_elementsManager.ShowAll();
		}
		
		protected void HideUIElement(string id)
		{
			_elementsManager.HideElement(id);
		}
		
		protected void DisableUIElement(string id)
		{
			_elementsManager.ShowElement(id, false);
		}

		protected void ShowUIElement(string id)
		{
			_elementsManager.ShowElement(id, true);
		}
		#endregion


		#region Tooltip and conversations
		/// <summary>
		/// Splits on commas without trimming, so "tipA, tipB" queues " tipB" with its leading
		/// space.
		/// </summary>
		private void CreateTooltipTextIdsQueue()
		{		
			if ( tutorialStepData.helpTextId.IsNullOrEmpty() )
			{
				return;
			}
			string[] helps = tutorialStepData.helpTextId.Split(',');
			foreach (string help in helps)
			{
				_tooltipTextIdQueue.Enqueue(help);
			}
		}

		private void CreateHelpConversationIdQueue()
		{
			if ( tutorialStepData.helpConversationId.IsNullOrEmpty() )
			{
				return;
			}
			string[] helps = tutorialStepData.helpConversationId.Split(',');
			foreach (string help in helps)
			{
				_conversationHelpIdList.Add(help);
			}
		}

		protected void ShowHelpConversation(int index)
		{
			_currentHelpConvIndex = index;
			ShowHelpConversation();
		}

		protected void ShowHelpConversation()
		{
			if ( _conversationHelpIdList.IsNullOrEmpty() )
			{
				return;
			}
			// An index past the end only logs a warning, so a bad index just leaves no
			// conversation on screen.
			if( _conversationHelpIdList.Count <= _currentHelpConvIndex )
			{
				Logger.LogWarning( "TutorialHelpConversation","Can't show with index: " + _currentHelpConvIndex );
				return;
			}
			string id = _conversationHelpIdList[_currentHelpConvIndex];
			ConversationConfigData conversationConfig = conversationConfigModel.GetConfig(id, false);
			// An id with no config ends silently and subscribes nothing.
			if ( conversationConfig == null )
			{
				return;
			}
			if (_conversationController != null)
			{
				_conversationController.OnConversationCompleteEvent  	+= HandleHelpConversationComplete;
				_conversationController.DoConversation (conversationConfig, false);
			}
		}

		protected void HideConversation()
		{
			if (_conversationController != null && _conversationController.CurrentConversationView != null)
			{
				_conversationController.CurrentConversationView.Hide();
			}
		}

		/// <summary>
		/// The id is dequeued before the view check, so it is used up even when no tooltip view
		/// exists. The mission panel stays hidden until HideTooltip shows it again.
		/// </summary>
		protected void ShowTooltip()
		{
			if ( _tooltipTextIdQueue.IsNullOrEmpty() )
			{
				return;
			}
			string textId = _tooltipTextIdQueue.Dequeue();
			if (_tooltipView == null)
			{
				Logger.LogWarning(_debugStepName, "Can't find tooltip object in scene");
				return;
			}

			ToggleMissionPanelView(false);
			_tooltipView.Show(textConfigModel.GetTipText(textId, string.Empty));
		}

		protected void ToggleMissionPanelView(bool show)
		{
			if (_missionPanelView!= null)
			{
				_missionPanelView.ToggleVisibility(show);
			}
		}

		protected void HideTooltip()
		{
			ToggleMissionPanelView(true);
			if (_tooltipView != null)
			{
				_tooltipView.Hide();
			}
		}
		#endregion 

		#region Hand
		/// <summary>
		/// No null check is needed, because GetSceneObjects always leaves a hand manager.
		/// </summary>
		protected void ShowHand(TutorialHand.Location location, float delay = 0)
		{
			_handManager.ShowHand(location, delay);
		}

		protected void HideActiveHand()
		{
			_handManager.HideActiveHand();
		}

		protected TutorialHand GetHand(TutorialHand.Location location)
		{
			return _handManager.GetHand(location);
		}
		#endregion

	}
}
