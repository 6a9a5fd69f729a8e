/*
 * Owns the skill scene's visuals: action buttons found in the scene, camera moves, the skill
 * progress bar and skill-point pickups. Awake gathers the CostActionButtonViews by id and hides
 * them. OpenActionButtonView shows a button and records its id as visible, and HideActionButtons
 * hides every button and clears that record. FocusCameraOnActionZone centres between the visible
 * buttons, so they must be opened first. PopPickUp takes a pickup from the object pool, aims it at
 * the bar's icon and hands it to the bar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using strange.extensions.mediation.impl;

namespace TabTale.CityGirl
{
	public class SkillSceneView : GameView
	{
		public const string pathToSkillPanelResource = "Skills/SkillLevelUpPanel";

		public GameObject pickUpPrefab;
		public RewardPickupsView rewardPickupsView;

		[Header("References")]
		public AvatarSystem.NpcAvatarZone npc;
		public SkillProgressBarView progressBar;
		public MoveCameraToPoint moveCameraToPoint;
		public GameObject centerPoint;
		/// <summary>
		/// Keyed by each button's id; filled once in Awake.
		/// </summary>
		Dictionary<string, CostActionButtonView> _actionButtons;
		/// <summary>
		/// Ids of buttons opened since the last HideActionButtons, which FocusCameraOnActionZone
		/// reads.
		/// </summary>
		List<string> _visibleActionButtonsIds;

		public event Action focusedOnPlayerEvent = () => {};

		[Inject]
		public ObjectPool objectPool{ get; set; }

		Dictionary<string, CostActionButtonView> InitActionButtonsList()
		{
			var actions = new Dictionary<string, CostActionButtonView>();
			_visibleActionButtonsIds = new List<string> ();
			var buttons = UnityEngine.Object.FindObjectsOfType<CostActionButtonView>();
			for (var i = 0; i < buttons.Length; i++) {
				// A later button with the same id overwrites the earlier entry, and every found
				// button starts hidden.
				actions [buttons [i].id] = buttons [i];
				buttons [i].gameObject.SetActive (false);
			}
			return actions;
		}

		public CostActionButtonView ButtonById(string id)
		{
			// The dictionary indexer throws KeyNotFoundException for an id that is not present.
			return _actionButtons [id];
		}

		protected override void Awake()
		{
			// Must exist before SkillControllerView.Start subscribes to the button events.
			_actionButtons = InitActionButtonsList ();
			base.Awake ();
		}

		protected override void Start()
		{
			base.Start ();
			FocusCameraOnPlayer ();
		}

		protected override void OnRegister()
		{
			base.OnRegister ();
		}

		protected override void OnUnRegister()
		{
			// Removes the pickup prefab from the object pool when the view unregisters.
			objectPool.RemoveFromPool (pickUpPrefab);
			base.OnUnRegister ();
		}

		public void SubscribeToButtonEvents(Action<ActionButtonView> fillAction, Action<ActionButtonView> completeAction)
		{
			foreach(var header in _actionButtons)
			{
				header.Value.OnActionCompleteEvent += completeAction;
				header.Value.OnActionFillEvent += fillAction;
			}
		}

		public void UnsubscribeFromButtonEvents(Action<ActionButtonView> fillAction, Action<ActionButtonView> completeAction)
		{
			foreach(var header in _actionButtons)
			{
				header.Value.OnActionCompleteEvent -= completeAction;
				header.Value.OnActionFillEvent -= fillAction;
			}
		}	

		public void PrepareScene()
		{
			FocusCameraOnPlayer ();
			SetNpcIdle ();
			HideActionButtons ();
		}

		public void FocusCameraOnPlayer()
		{
			// The handler removes itself on completion, so each move raises focusedOnPlayerEvent
			// once.
			moveCameraToPoint.OnCameraMoveCompleteEvent += HandleOnCameraMoveCompleteEvent;
			moveCameraToPoint.MoveCameraX (centerPoint.transform.position);
		}

		public void FocusCameraOnActionZone()
		{
			// Example: visible buttons at x = 2, 8 and 5 sort to 8, 5, 2. firstXValue is 2, the
			// offset is |2 - 8| / 2 = 3, and the target x is 5, the midpoint; y and z come from
			// centerPoint. Needs at least one visible button.
			var xValues = _visibleActionButtonsIds.Select (x => ButtonById(x).transform.position);
			var xValuesSorted = xValues.OrderByDescending (x => x.x).ToList ();
			var firstXValue = xValuesSorted [xValuesSorted.Count -1].x;
			var xOffset = Mathf.Abs (xValuesSorted [xValuesSorted.Count - 1].x - xValuesSorted [0].x) / 2;
			var targetPosition = new Vector3 (firstXValue + xOffset, centerPoint.transform.position.y, centerPoint.transform.position.z);
			moveCameraToPoint.MoveCameraX (targetPosition);
		}

		void HandleOnCameraMoveCompleteEvent()
		{
			moveCameraToPoint.OnCameraMoveCompleteEvent -= HandleOnCameraMoveCompleteEvent;
			focusedOnPlayerEvent ();
		}

		public void SetNpcIdle()
		{
		}

		public void SetNpcWorking()
		{
		}

		public void HideActionButtons()
		{
			foreach(var header in _actionButtons)
			{
				header.Value.gameObject.SetActive (false);
			}
			// Clears the visible record so the next camera focus only counts buttons opened after
			// this.
			_visibleActionButtonsIds.Clear ();
		}

		public void SetProgressBarData(int val, int max, SkillData data)
		{
			progressBar.Value = val;
			progressBar.Max = max;
			progressBar.SetData (data);
		}

		public void ShowProgressBar()
		{
			progressBar.Show ();
		}

		public void HideProgresBar()
		{
			progressBar.Hide ();
		}

		public void OpenActionButtonView(string id, int cost, string title, string clickRewardId, string actionFinishRewardId, int currentFill)
		{
			// Ignores unknown ids and buttons already active, so reopening never resets a showing
			// button or adds its id twice.
			if (_actionButtons.ContainsKey (id) && !_actionButtons[id].gameObject.activeInHierarchy) {
				CostActionButtonView actionButtonView = _actionButtons [id];
				actionButtonView.gameObject.SetActive (true);
				// Reset runs first, and cost, title, reward ids and fill are then applied on top
				// of it.
				actionButtonView.Reset ();
				actionButtonView.SetCost (cost);
				actionButtonView.SetTitle (title);
				actionButtonView.clickRewardId = clickRewardId;
				actionButtonView.fillRewardId = actionFinishRewardId;
				actionButtonView.CurrentFill = currentFill;
				_visibleActionButtonsIds.Add(id);
			}
		}

		/// <summary>
		/// Same as the overload above, but takes a CostData instead of an int cost.
		/// </summary>
		public void OpenActionButtonView(string id, CostData cost, string title, string clickRewardId, string actionFinishRewardId, int currentFill)
		{
			if (_actionButtons.ContainsKey (id) && !_actionButtons[id].gameObject.activeInHierarchy) {
				CostActionButtonView actionButtonView = _actionButtons [id];
				actionButtonView.gameObject.SetActive (true);
				actionButtonView.Reset ();
				actionButtonView.SetCost (cost);
				actionButtonView.SetTitle (title);
				actionButtonView.clickRewardId = clickRewardId;
				actionButtonView.fillRewardId = actionFinishRewardId;
				actionButtonView.CurrentFill = currentFill;
				_visibleActionButtonsIds.Add(id);
			}
		}			

		public void PopPickUp(Vector3 origin, int value, string extraInfo)
		{
			// Wraps the value as a SkillPoints reward; the controller passes the current skill id
			// as extraInfo.
			var rewardData = new RewardItemData ();
			rewardData.value = value;
			rewardData.type = "SkillPoints";
			rewardData.extraInfo = extraInfo;
			PopPickUp (origin, rewardData);
		}

		public void PopPickUp(Vector3 origin, RewardItemData rewardData)
		{
			GameObject go = objectPool.Allocate (pickUpPrefab);
			// A pending id other than -1 is reported through the bar's signal and then set to -1,
			// so popping the same reward again does not report it twice.
			if (rewardData.pendingId != -1) {
				progressBar.collectPendingRewardSignal.Dispatch (rewardData.pendingId);
				rewardData.pendingId = -1;
			}
			// Must run before the line below, which reads the parent this call gives the pickup.
			rewardPickupsView.PlaceRewardInPickupsPanel (go, origin);
			// Converts the bar icon's world position into the pickup parent's local space with z
			// flattened to 0, giving the animation target.
			var position = go.transform.parent.InverseTransformPoint (progressBar.icon.transform.position);
			position.z = 0;
			var collectableView = go.GetComponent<RewardItemView> ();
			collectableView.Init (position, rewardData);
			collectableView.DoCollectAnim ();
			progressBar.AddReward(collectableView);
		}
	}		
}
