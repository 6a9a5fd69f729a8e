/*
 * Starts a visit to another player's home. It shows a loading dialog and requests avatar data for
 * a given player or a random one. When the data arrives, it either reports an error or closes the
 * phone and switches to the Visit scene. The command is retained while waiting, then released as
 * soon as a response comes in, which hides the loading dialog.
 */
using strange.extensions.command.impl;
using TabTale.SceneManager;
using UnityEngine;

namespace TabTale.CityGirl
{
	public class VisitCommand : RetainableCommand
	{
		[Inject]
		public string playerId { get; set; } 

		[Inject]
		public VisitService visitService { get; set; }

		[Inject]
		public AvatarDataReceivedSignal avatarDataReceivedSignal { get; set; }

		[Inject]
		public ISceneManager sceneManager { get; set; }

		[Inject]
		public PhoneCloseSignal phoneCloseSignal { get; set; }

		[Inject]
		public IGeneralDialogService IGeneralDialogService { get; set; }

		[Inject]
		public StyleMeterService styleMeterService { get; set; }

		[Inject]
		public OutfitStateModel outfitStateModel { get; set; }

		[Inject]
		public TextConfigModel textConfigModel { get; set; }

		[Inject]
		public ToggleLoadingDialogSignal toggleLoadingDialogSignal { get; set; }

		public override void Execute()
		{
			Retain ();

			ToggleDialogData loadingDialogData = new ToggleDialogData (true, false);
			toggleLoadingDialogSignal.Dispatch (loadingDialogData);
			// A null or empty playerId asks for a random player instead of a specific one.
			if (!playerId.IsNullOrEmpty ()) 
			{
				visitService.RequestAvatarData (playerId);
			}
			else 
			{
				visitService.RequestRandomAvatarData ();
			}
		}

		protected override void AddListeners ()
		{
			base.AddListeners ();

			avatarDataReceivedSignal.AddListener (OnFriendAvatarDataRecieved);
		}

		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();

			avatarDataReceivedSignal.RemoveListener (OnFriendAvatarDataRecieved);
		}

		public override void Release ()
		{
			// Mirrors the dialog shown in Execute, so every release hides the loading dialog.
			ToggleDialogData loadingDialogData = new ToggleDialogData (false, false);
			toggleLoadingDialogSignal.Dispatch (loadingDialogData);

			base.Release ();
		}

		private void OnFriendAvatarDataRecieved (AvatarData avatarData)
		{
			// Released before branching, so the loading dialog is gone even when an error dialog
			// follows.
			Release ();

			if (avatarData != null) 
			{
				// Leaving Home requires the outfit check and a style calculation, while from any
				// other scene the visit goes ahead directly.
				if (sceneManager.CurrentScene == "Home")
				{
					if (!outfitStateModel.IsDressedForOutside ())
					{
						ShowVisitErrorMessage (textConfigModel.GetText ("GoOutUndressedTitle"), 
							textConfigModel.GetText ("GoOutUndressedMessage"));

						return;
					}

					styleMeterService.CalculateStyleOnLeaveHome ();
				}

				phoneCloseSignal.Dispatch ();
				sceneManager.SwitchScene ("Visit");
			} 
			else 
			{
				ShowVisitErrorMessage ("Nobody's Home", "Your friend is not at home at the moment, please try again later");
			}
		}

		private void ShowVisitErrorMessage (string title, string message)
		{
			GeneralDialogData gdd = new GeneralDialogData ();
			gdd.title = title;
			gdd.message = message;
			gdd.buttons.Add (new BasicDialogButtonData ("OK"));
			IGeneralDialogService.Show (gdd, allowClickOutside: true);
		}
	}
}
