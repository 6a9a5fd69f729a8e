/*
 * Keeps at most two micro events on screen once the player reaches a configured minimum level.
 * TryInitEvents runs at Start and on every level update, but it sets things up only once: it fills
 * two slots and starts a repeating timer with a random delay. Each tick hides one shown event that
 * is not extended. The view's hide-complete event then removes it from the shown list and picks a
 * replacement. Expanding one event collapses the others.
 */
using strange.extensions.mediation.impl;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.injector.api;
using System.Reflection.Emit;

namespace TabTale.CityGirl
{
	public class MicroEventsViewController : GameView
	{
		[Header("References:")]
		public List<MicroEventView>  microEventList;

		#region Injection
		[Inject]
		public MicroEventConfigDataModel microEventConfigDataModel{
			get;
			set;
		}

		[Inject]
		public PlayerStateModel playerStateModel{
			get;
			set;
		}

		[Inject]
		public GeneralParameterConfigModel generalParameter{
			get;
			set;
		}

		[Inject]
		public UpdateLevelSignal updateLevelSignal{
			get;
			set;
		}
		#endregion

		bool _isInitialized;
		List<MicroEventView> _showenMicroEventsList = new List<MicroEventView>();

		protected override void Start (){
			base.Start ();
			TryInitEvents();
		}

		protected override void AddListeners (){
			base.AddListeners ();
			updateLevelSignal.AddListener( OnUpdateLevel );
			foreach ( var eventView in microEventList ){
				eventView.OnHideCompleteEvent += OnEventHideComplete;
				eventView.OnExpendEvent += OnEventExpend;
			}
		}

		protected override void RemoveListeners (){
			base.RemoveListeners ();
			updateLevelSignal.RemoveListener( OnUpdateLevel );
			foreach ( var eventView in microEventList ){
				eventView.OnHideCompleteEvent -= OnEventHideComplete;
				eventView.OnExpendEvent -= OnEventExpend;
			}
		}

        void TryInitEvents()
        {
            // The level check comes before the flag, so calls below the level leave it unset and a
            // later level update can retry. With the default 3, level 2 returns here and level 3
            // proceeds.
            if (playerStateModel.GetState().level < generalParameter.GetInt("MinEventLevel", 3))
                return;

            if (_isInitialized)
                return;

            _isInitialized = true;
           
			ShowRandomEvent ();
			ShowRandomEvent ();
			StartTimer ();
		}
		
		void ShowRandomEvent (){

			// A count above 1 means both slots are already filled.
			if ( _showenMicroEventsList.Count > 1 )
				return;

			string location = string.Empty;
			// The location of the event still on screen is passed to SelectMicroEvent along with
			// level and rank.
			if ( _showenMicroEventsList.Count > 0 ){
				location = _showenMicroEventsList[0].location;
			}

			var state = playerStateModel.GetState();

			MicroEventConfigData eventData = microEventConfigDataModel.SelectMicroEvent ( state.level, state.rank, location );

			if ( eventData == null ){
				Logger.LogError( "MicroEventsViewController" , "ShowRandomEvents cannot find a random event user level:" + state.level +  " rank:" + state.rank );
				return;
			}
				

			// If several views share a location, the first one in microEventList is used.
			var view = microEventList.FirstOrDefault ( item => item.location == eventData.location );

			if ( view == null ){
				Logger.LogError( "MicroEventsViewController" , "ShowRandomEvents cannot find view for location " + eventData.location );
				return;
			}

			view.SetData ( eventData );
			view.Show ();
			_showenMicroEventsList.Add ( view );
		}

		void StartTimer ( ){
            
			// Integer Random.Range excludes its maximum, so the defaults 5 and 10 give a delay of
			// 5 to 9 seconds.
			LeanTween.delayedCall ( gameObject , UnityEngine.Random.Range ( generalParameter.GetInt("MinEventWait", 5) , generalParameter.GetInt("MaxEventWait", 10) ) , OnTimerComplete );
		}

		void OnTimerComplete ( ){
			// don't remove if any of them is extended
			var collapsed = _showenMicroEventsList.FirstOrDefault( item => !item.IsExtended );
			// The first non-extended event in shown order is hidden. If every shown event is
			// extended, nothing hides, but the timer is still restarted.
			if ( collapsed != null )
				collapsed.Hide ();
			
			StartTimer();
		}

		void OnEventHideComplete ( MicroEventView obj ){
			// The view is removed first so the count check in ShowRandomEvent sees a free slot.
			_showenMicroEventsList.Remove ( obj );
			ShowRandomEvent ( );
		}

		void OnEventExpend ( MicroEventView obj ){

			// Every other shown view collapses, leaving only the one that was expanded.
			foreach ( var item in _showenMicroEventsList ){
				if ( item != obj ){
					item.Collapse ();
				}
			}
		}

		void OnUpdateLevel ( PlayerStateData data , int energyRewarded ){
			TryInitEvents ();
		}
	}
}
