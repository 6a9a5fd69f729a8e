/*
 * Runs the avatar-rotation tutorial step. After base setup it shows help, a tooltip and the rotate
 * hand, then waits on two sources: the scene's TouchToRotate rotate-done event finishes the step,
 * while closing the inner popup tag calls StepBack instead.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.CityGirl {
	public class TutorialRotateAvatarCommand : TutorialStepCommand {
		
		public TutorialRotateAvatarCommand () {

		}

		#region Dependencies
		[Inject]
		public InnerPopupToggleSignal toggleTagSignal { get; set; }
		#endregion
		#region Members
		private TouchToRotate _touchToRotate;

		public override void DoExecute () {
			base.DoExecute ();
			ShowHelpConversation ();
			ShowTooltip ();
			ShowHand(TutorialHand.Location.Rotate, 0);

			_touchToRotate = Object.FindObjectOfType<TouchToRotate> ();
			_touchToRotate.OnRotateDoneEvent += HandleOnRotateDoneEvent;

			toggleTagSignal.AddListener (OnToggleTag);
		}

		/// <summary>
		/// Only a closing toggle matters; opening the tag does nothing.
		/// </summary>
		void OnToggleTag (bool isOpen, Vector3 tagPos) {
			if (!isOpen) {
				StepBack();
			}
		}

		protected override void RemoveListeners () {
			base.RemoveListeners ();
			
			toggleTagSignal.RemoveListener(OnToggleTag);
			_touchToRotate.OnRotateDoneEvent -= HandleOnRotateDoneEvent;
		}

		void HandleOnRotateDoneEvent ()
		{
			// Unsubscribes before ExecuteFinalStep so a second rotate event cannot finish the step
			// again.
			_touchToRotate.OnRotateDoneEvent -= HandleOnRotateDoneEvent;
			ExecuteFinalStep();
		}
		#endregion
	}
}
