/*
 * Hides the conversation and the closet and navigation buttons, takes a selfie of the local and
 * NPC avatar zones, and when it is ready stores the texture in the shared visit model and opens
 * the selfie panel with a visit record built from the player's name and the server time. When the
 * visit message modal opens it hooks the panel's personal message selection and, after 1.5
 * seconds, points a hand at scrolling; selecting a message moves the hand to the done button, and
 * closing that modal finishes the step.
 */
using System;
using strange.extensions.command.impl;
using UnityEngine;
using TabTale;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	using AvatarSystem;

	public class TutorialVisitSelfieCommand : TutorialStepCommand
	{
		private VisitSelfiePanel _selfiePanel;

		[Inject]
		public VisitSharedModel visitSharedModel{get;set;}

		[Inject]
		public OpenVisitSelfiePanelSignal openVisitSelfiePanelSignal {get;set;}

		[Inject]
		public PlayerStateModel playerStateModel { get; set; }
		[Inject]
		public ServerTimeService serverTimeService { get; set; }
		[Inject]
		public ModalClosedSignal modalClosedSignal { get; set; }
		[Inject]
		public ModalOpenedSignal modalOpenedSignal { get; set; }
	




		public TutorialVisitSelfieCommand()
		{

		}

		public override void DoExecute()
		{
			base.DoExecute();

			var visitSelfieController = FindObjectOfType<VisitSelfieController> ();
			var visitHandler = FindObjectOfType<VisitHandler> ();

			var localAvatarZone = FindObjectOfType<LocalAvatarZone> ();
			var npcAvatarZone = FindObjectOfType<NpcAvatarZone> ();

			_conversationController.Hide (false);
			visitHandler.ToggleClosetButton (false);
			visitHandler.ToggleNavigationButton (false);

			visitSelfieController.SetAvatarHolders (localAvatarZone, npcAvatarZone.transform);
			visitSelfieController.TakeSelfie ().Done (texture =>
			{
				visitSharedModel.selfieTexture = texture;

				var fakeVisitData = new VisitSharedData();
				fakeVisitData.guestName = playerStateModel.GetName();
				fakeVisitData.hostName = "Jade";
				fakeVisitData.id = "fakeId";
				fakeVisitData.visitDate = serverTimeService.GetAsServerString();

				// Modal listeners are attached only after the selfie is taken, just before the
				// panel opens, so modals opened earlier are not seen.
				modalClosedSignal.AddListener (OnModalClosed);
				modalOpenedSignal.AddListener (OnModalOpen);

				openVisitSelfiePanelSignal.Dispatch(fakeVisitData);
			});
		}

		private void OnModalOpen(string modalId)
		{
			if (modalId.Equals (VisitMessage.pathToResource)) {
				_selfiePanel = FindObjectOfType<VisitSelfiePanel> ();
				_selfiePanel.PersonalMessageSelected += SelfiePanel_PersonalMessageSelected;

				// The delayed call is kept in currentTween so a message selection can cancel it
				// before the scroll hand appears.
				currentTween = LeanTween.delayedCall (_selfiePanel.gameObject, 1.5f, () =>
				{
					ShowHand (TutorialHand.Location.ScrollDown);

					// Any scroll of the message list hides the hand.
					FindObjectOfType<VisitPersonalMessagesView> ().ScrollChangedEvent += v2 =>
					{
						HideActiveHand ();
					};
				});
			}
		}


		private void OnModalClosed(string modalId)
		{
			if (modalId.Equals (VisitMessage.pathToResource)) {
				HideActiveHand ();
				ExecuteFinalStep ();
			}

		}

		private LTDescr currentTween;

		private void SelfiePanel_PersonalMessageSelected ()
		{
			// Unsubscribes itself so only the first message selection moves the hand.
			_selfiePanel.PersonalMessageSelected -= SelfiePanel_PersonalMessageSelected;
			HideActiveHand ();

			if (currentTween != null) {
				LeanTween.cancel (_selfiePanel.gameObject, currentTween.uniqueId);
			}

			LeanTween.delayedCall (_selfiePanel.gameObject, 1.5f, () =>
			{
				ShowHand (TutorialHand.Location.SelfiePanelDone);
			});

		}


		protected override void RemoveListeners ()
		{
			modalOpenedSignal.RemoveListener (OnModalOpen);
			modalClosedSignal.RemoveListener (OnModalClosed);


			base.RemoveListeners ();
		}
		


	}
}
