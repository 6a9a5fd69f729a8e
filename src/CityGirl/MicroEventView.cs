/*
 * Displays one micro event at a fixed location. SetData fills the title, the body text and the
 * action button from a config entry and keeps that entry for later. When the button's action
 * completes, the stored entry is dispatched through MicroEventPurchaseSignal and the view hides.
 * Hide raises OnHideCompleteEvent, and a controller uses that event to free the slot. SetData must
 * run before the button can complete, or the dispatch carries null.
 */
using System;

using strange.extensions.signal.impl;

using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl{
	public class MicroEventView : GameView{

		[Header("Control:")]
		public string location;

		[Header("References:")]
		public Text titleTxt;
		public Text bodyTxt;
		public ActionButtonView actionButton;
		public MicroEventLayout layout;

		MicroEventConfigData _data;

		/// <summary>
		/// Starting with empty delegates lets these events be raised without a null check.
		/// </summary>
		public event Action<MicroEventView> OnHideCompleteEvent = delegate { };
		public event Action<MicroEventView> OnExpendEvent = delegate { };

		#region Injection
		[Inject]
		public PlayerStateModel playerStateModel{
			get;
			set;
		}

        [Inject]
        public BgClickedSignal bgClickedSignal { get; set; }
        #endregion

        [Inject]
        public MicroEventPurchaseSignal microEventPurchaseSignal { get; set; }

		protected override void AddListeners (){
			base.AddListeners ();
			
			actionButton.OnActionCompleteEvent += OnActionComplete;
            bgClickedSignal.AddListener(OnBgClick);
        }

		protected override void RemoveListeners (){
			base.RemoveListeners ();
			
			actionButton.OnActionCompleteEvent -= OnActionComplete;
			bgClickedSignal.RemoveListener(OnBgClick);
		}

		public void SetData ( MicroEventConfigData data){
			titleTxt.text = data.title;
			// Only the literal "{PlayerName}" token is replaced with the player's current name;
			// all other story text is kept as is.
			bodyTxt.text = data.storyText.Replace ( "{PlayerName}" , playerStateModel.GetName() );
			actionButton.SetTitle ( data.buttonText );
			actionButton.SetCost ( data.cost );
			actionButton.fillRewardId = data.rewardId;
			_data = data;
		}
		
		public void Show (){
			layout.Collapse ( false );
			this.gameObject.SetActive ( true );
		}

		public void OnCollapsedClicked (){
			layout.Expand ();
			OnExpendEvent ( this );
		}

		public void OnCloseClicked (){
			Collapse ();
		}

		void OnActionComplete ( ActionButtonView actionButton ){
			// Dispatching before Hide matters: Hide's listeners can call SetData on this same view
			// for a new event, which would overwrite _data.
			microEventPurchaseSignal.Dispatch ( _data );
			Hide ();
		}

		public void Hide ( ){
			layout.Collapse ( false );
			this.gameObject.SetActive ( false );
			OnHideCompleteEvent ( this );
		}

		public void Collapse ( ){
			layout.Collapse ( true );
		}

        void OnBgClick(bool isDrag)
        {
            // A background tap collapses the layout only when it is not a drag and the action
            // button is not mid-action.
            if (!isDrag &&
                !actionButton.IsWorking)
                layout.Collapse(true);
        }

        public bool IsExtended{
			get{
				return layout.IsExtended;
			}
		}
	}
}
