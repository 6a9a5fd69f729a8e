/*
 * Scene view for a work activity: it collects every EnergyActionButtonView in the scene by id and
 * hides them. Callers can then show and configure single buttons, attach handlers to all of them,
 * switch the NPC between idle and action triggers, and update a progress bar. PrepareWorkScene
 * moves the camera to the center point, idles the NPC and hides the buttons. focusedOnPlayerEvent
 * fires when the camera move completes, or right away if there is no mover or the move throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class WorkSceneView : GameView
    {
        [Header("References")]
        public AvatarSystem.NpcAvatarZone npc;
        public JobProgressBarView progressBar;
        public MoveCameraToPoint moveCameraToPoint;
        public GameObject centerPoint;

        /// <summary>
        /// Filled in Awake before base.Awake runs; every lookup below depends on it.
        /// </summary>
        private Dictionary<string, EnergyActionButtonView> _actionButtons;

        public event Action focusedOnPlayerEvent = () => { };

        private Dictionary<string, EnergyActionButtonView> InitActionButtonsList()
        {
            var list = new Dictionary<string, EnergyActionButtonView>();
            var buttons = FindObjectsOfType<EnergyActionButtonView>();
            for (int i = 0; i < buttons.Length; i++)
            {
                // Buttons sharing an id overwrite each other, so only the last one found is
                // reachable; the others stay hidden and get no handlers.
                list[buttons[i].id] = buttons[i];
                buttons[i].gameObject.SetActive(false);
            }
            return list;
        }

        public EnergyActionButtonView ButtonById(string id)
        {
            // Throws KeyNotFoundException for an id that was not found in Awake.
            return _actionButtons[id];
        }

        protected override void Awake()
        {
            _actionButtons = InitActionButtonsList();
            base.Awake();
        }

        public void SubscribeToButtonEvents(Action<ActionButtonView> fillAction, Action<ActionButtonView> completeAction)
        {
            // Covers only the buttons collected in Awake; pass the same delegates to
            // UnsubscribeFromButtonEvents to detach them.
            foreach (var actionButton in _actionButtons)
	        {
                actionButton.Value.OnActionCompleteEvent += completeAction;
                actionButton.Value.OnActionFillEvent += fillAction;
            }
        }

        public void UnsubscribeFromButtonEvents(Action<ActionButtonView> fillAction, Action<ActionButtonView> completeAction)
        {
            foreach (var actionButton in _actionButtons)
            {
                actionButton.Value.OnActionCompleteEvent -= completeAction;
                actionButton.Value.OnActionFillEvent -= fillAction;
            }
        }

        public void PrepareWorkScene()
        {
            FocusCameraOnPlayer();
            SetNpcIdle();
            HideActionButtons();
        }

        public void FocusCameraOnPlayer()
        {
            if (moveCameraToPoint == null)
            {
                HandleOnCameraMoveCompleteEvent();
                return;
            }

            try
            {
                // The handler unsubscribes itself when it runs, so each focus request raises
                // focusedOnPlayerEvent once per completed move.
                moveCameraToPoint.OnCameraMoveCompleteEvent += HandleOnCameraMoveCompleteEvent;
                moveCameraToPoint.MoveCameraX(centerPoint.transform.position, false);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                // Completion is raised by hand on failure so anything waiting for
                // focusedOnPlayerEvent still goes on.
                HandleOnCameraMoveCompleteEvent();
            }
        }

        void HandleOnCameraMoveCompleteEvent()
        {
            if (moveCameraToPoint != null)
            {
                moveCameraToPoint.OnCameraMoveCompleteEvent -= HandleOnCameraMoveCompleteEvent;
            }
            focusedOnPlayerEvent();
        }

        public void SetNpcIdle()
        {
            if (npc.Animator == null)
            {
                return;
            }
            // Both triggers are reset before one is set, so a trigger still pending from an
            // earlier call cannot fire after this state change.
            npc.Animator.ResetTrigger("NPC_Idle");
            npc.Animator.ResetTrigger("NPC_Action");
            npc.Animator.SetTrigger("NPC_Idle");
        }

        public void SetNpcWorking()
        {
            if (npc.Animator == null)
            {
                return;
            }
            npc.Animator.ResetTrigger("NPC_Idle");
            npc.Animator.ResetTrigger("NPC_Action");
            npc.Animator.SetTrigger("NPC_Action");
        }

        public void HideActionButtons()
        {
            foreach(var btn in _actionButtons)
            {
                btn.Value.gameObject.SetActive(false);
            }
        }

        public void SetProgressBarData(int val, int max)
        {
            progressBar.Max = max;
            progressBar.Value = val;
        }

        public void ShowProgressBar()
        {
            progressBar.Show();
        }

        public void HideProgresBar()
        {
            progressBar.Hide();
        }

        public void OpenActionButtonView(string id, int cost, string title, string clickRewardId, string actionFinishRewardId, int currentFill)
        { 
            // Only a known id whose button is currently hidden is opened; an unknown id or an
            // already shown button is ignored, so a visible button keeps its fill and reward ids.
            if (_actionButtons.ContainsKey(id) && _actionButtons[id].gameObject.activeInHierarchy == false)
            {
                var button = _actionButtons[id];
                button.gameObject.SetActive(true);
                button.Reset();
                button.SetCost(cost);
                button.SetTitle(title);
                button.clickRewardId = clickRewardId;
                button.fillRewardId = actionFinishRewardId;
                button.CurrentFill = currentFill;
            }
        }
    }
}
