/*
 * Shows or hides a HUD countdown to the next energy point. Start applies the current player state,
 * and each energy update signal applies it again. Open and Close fire animator triggers only when
 * _isOpen actually changes. While the panel is open, every update frame rewrites the text from the
 * model's time span.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TabTale;

namespace TabTale.CityGirl
{
	public class HudEnergyTimerView : GameView
	{
		public Text timeTxt;
		public Animator animator;

		[Inject]
		public PlayerStateModel playerStateModel{get;set;}

		[Inject]
		public UpdateEnergySignal updateEnergySignal{get;set;}

		[Inject]
		public TutorialStateModel tutorialStateModel {get;set;}

		/// <summary>
		/// Starts false, so a first state of 10 or more energy sends no Close trigger.
		/// </summary>
		private bool _isOpen;

		protected override void Start ()
		{
			base.Start ();
			OnUpdateEnergy(playerStateModel.GetState());
		}

		protected override void AddListeners ()
		{
			base.AddListeners ();
			updateEnergySignal.AddListener(OnUpdateEnergy);
		}

		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			updateEnergySignal.RemoveListener(OnUpdateEnergy);
		}

		private void OnUpdateEnergy(PlayerStateData data)
		{
			// At 10 or more energy the timer is hidden; below that it is shown.
			if (data.energy >= 10)
			{
				Close();
			}
			else
				Open();
			}
			
		private void Open()
		{
			if( _isOpen )
				return;

			_isOpen = true;
			animator.SetTrigger("Open");
		}

		private void Close()
		{
			if( !_isOpen )
				return;

			_isOpen = false;
			animator.SetTrigger("Close");
		}

		protected override void OnUpdate ()
		{
			base.OnUpdate ();
			if( !_isOpen )
				return;

			TimeSpan timeToNext = playerStateModel.GetTimeSpanToNextEnergy();
			timeTxt.text = "+1 in " + timeToNext.TotalSeconds.ToString() + "s";
		}
	}
}
