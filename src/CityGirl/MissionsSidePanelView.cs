/*
 * Connects mission signals to the HUD side panel's mission list. At Start the list shows the
 * active missions that are not in the OnCall stage. After that, MissionHudUpdateSignal adds,
 * updates and removes items, and plays a sound when new tasks succeed. Collect and fail clicks go
 * out through EndMissionRequestSignal. Expanding a mission can dispatch a call-to-action scene and
 * raises MissionToggleEvent. ToggleMissionViewSignal expands or collapses a mission by id, an
 * action button opening collapses all items, and an open inner popup hides the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl{

	public class MissionsSidePanelView : GameView {

		#region Injection
		[Inject]
		public MissionStateModel missionStateModel { get; set; }
		
		[Inject]
		public MissionHudUpdateSignal missionHudUpdateSignal { get; set; }
		
		[Inject]
		public EndMissionRequestSignal endMissionSignal { get; set; }

		[Inject]
		public BgDownSignal bgClickedSignal { get; set; }

		[Inject]
		public ShowCallToActionSignal showCallToActionSignal { get; set; }

		[Inject]
		public HideCallToActionSignal hideCallToActionSignal { get; set; }

        [Inject]
        public InnerPopUpHideHudElementsSignal innerPopUpHideHudElementsSignal { get; set; }

		public  SidePanelMissionList missionList;

		public AudioClip successSound;

		[Inject]
		public ToggleMissionViewSignal openMissionViewSignal { get; set; }

		[Inject]
		public SfxChannel sfxChannel { get; set; }

		[Inject]
		public ActionButtonOpenSignal actionButtonOpenSignal { get; set; }

		#endregion

		/// <summary>
		/// Raised with true when a mission view expands and with false when one collapses.
		/// </summary>
		public event Action<bool> MissionToggleEvent = delegate { };

		protected override void Start (){
			base.Start ();
			UpdateViews ();
		}

		protected override void AddListeners (){
			base.AddListeners ();
			
			missionHudUpdateSignal.AddListener ( OnMissionHudUpdate );
			bgClickedSignal.AddListener ( OnBgClicked );
			missionList.CollectRewardClickEvent += OnCollectClick;
			missionList.FailedClickEvent += OnFailedClick;
			missionList.MissionViewExpandedEvent += HandleOnMissionViewExpanded;
			missionList.MissionViewCollapsedEvent += HandleOnMissionViewCollapsed;
            ToggleListenerForInnerPopupEvents(true);
			
			openMissionViewSignal.AddListener ( OnOpenMissionView );
            actionButtonOpenSignal.AddListener(OnExternalUIElementsClick);
		}

        /// <summary>
        /// AddListeners calls this with true and RemoveListeners with false. Callers outside this
        /// class can also toggle it, which sets whether inner popups hide this panel.
        /// </summary>
        public void ToggleListenerForInnerPopupEvents(bool add)
        {
            if (add)
                innerPopUpHideHudElementsSignal.AddListener(TogglePanel);
            else
                innerPopUpHideHudElementsSignal.RemoveListener(TogglePanel);
        }

		protected override void RemoveListeners (){
			base.RemoveListeners ();
			
			missionHudUpdateSignal.RemoveListener ( OnMissionHudUpdate );
			bgClickedSignal.RemoveListener ( OnBgClicked );
			missionList.CollectRewardClickEvent -= OnCollectClick;
			missionList.FailedClickEvent -= OnFailedClick;
			missionList.MissionViewExpandedEvent -= HandleOnMissionViewExpanded;
			missionList.MissionViewCollapsedEvent -= HandleOnMissionViewCollapsed;
            ToggleListenerForInnerPopupEvents(false);
			
			openMissionViewSignal.RemoveListener ( OnOpenMissionView );
            actionButtonOpenSignal.RemoveListener(OnExternalUIElementsClick);
		}

		private void OnExternalUIElementsClick()
		{
			CollapseAllMissionViews ();
		}

		private void CollapseAllMissionViews()
		{
			missionList.CollapseAllItems ();
		}

		private void TogglePanel(bool innerPopupIsOpen, string tag)
		{
            // The flag is inverted: an open inner popup hides the panel, and a closed one shows
            // it.
            ToggleVisibility(!innerPopupIsOpen);
		}

        public void ToggleVisibility(bool show)
		{
            // Without a CanvasGroup this does nothing. Alpha alone would leave an invisible panel
            // taking clicks, so interactable and blocksRaycasts follow the same flag.
            var canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.alpha = show ? 1 : 0;
                canvasGroup.interactable = show;
                canvasGroup.blocksRaycasts = show;
            }
		}

		private void ShowCallToAction ( string missionId ){
			string sceneName = missionStateModel.GetCallToActionSceneForMission ( missionId );
			
			// When the mission has no call-to-action scene, nothing is dispatched.
			if ( !sceneName.IsNullOrEmpty() ){
				showCallToActionSignal.Dispatch ( sceneName );
			}
		}
		
		private void HandleOnMissionViewExpanded ( string missionId ){
			ShowCallToAction ( missionId );
			MissionToggleEvent ( true );
		}

		private void HandleOnMissionViewCollapsed ( string missionId ){
			MissionToggleEvent ( false );
		}

		private void OnMissionHudUpdate (MissionHudUpdateData data){
			missionList.AddNewMissions ( data.newMissions );
			missionList.UpdateItems ( data.updatedMissions );
			// Removed missions are reduced to their ids, because RemoveItems works by id.
			missionList.RemoveItems ( data.removedMisisons.Select ( t => t.id ).ToList() );

			if ( data.hasNewSuccessTasks ){
				PlaySuccessSound ();
			}
		}

		public void RemoveDebugMission(string id){
			// The single id is wrapped in a list so the same RemoveItems path used by HUD updates
			// removes it.
			missionList.RemoveItems(new List<string>{ id });
		}

		private void PlaySuccessSound (){
			sfxChannel.Play ( successSound );
		}
		
		private void OnOpenMissionView ( string id , bool toggleOn){
			if ( toggleOn ){
				OpenMissionView ( id );
			}else{
				CollapseMissionView ( id );
			}
		}

		public void CollapseMissionView (string id){
			missionList.CollapseView ( id , true );
		}

		public void OpenMissionView (string id){
			missionList.ExpandView ( id );
		}
		
		private void OnCollectClick ( string missionId , Vector3 origin){
			endMissionSignal.Dispatch ( missionId , origin );
		}

		private void OnFailedClick ( string missionId ){
			// A failed click reports no position, so Vector3.zero stands in for the origin a
			// collect click supplies.
			endMissionSignal.Dispatch ( missionId , Vector3.zero );
		}
		
		private void UpdateViews (){
			// Missions whose stage is exactly "OnCall" are left out of the initial list.
			var items = missionStateModel.GetState ().activeMissions.Where ( mission => mission.stage != "OnCall" ).ToList ();
			missionList.SetItems ( items );
		}

		private void OnBgClicked ( bool isDrag ){
		}
	}
}
