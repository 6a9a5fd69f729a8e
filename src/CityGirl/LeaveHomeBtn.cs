/*
 * Scene-switch button that will not leave home while the outfit is not dressed for outside. The
 * check runs one frame after the tap, in a coroutine. If it fails, a locked sound plays and an OK
 * dialog is shown, with a message that depends on whether only shoes are missing. Otherwise the
 * base switch proceeds, and DoSwitchScene runs the style meter's leave-home calculation first.
 */
using UnityEngine;
using System.Collections;

namespace TabTale.CityGirl
{
	public class LeaveHomeBtn : SwitchSceneBtn
	{
		[Inject]
		public OutfitStateModel outfitStateModel1 {get;set;}

		[Inject]
		public IGeneralDialogService generalDialog {get;set;}

		[Inject]
		public TextConfigModel textConfigModel {get;set;}

		[Inject]
		public SfxChannel sfxChannel {get;set;}

		[Inject]
		public GlobalSounds globalSounds {get;set;}

		[Inject]
		public StyleMeterService styleMeterService {get;set;}

		protected override void TrySwitchScene ()
		{
			// Stopping first means repeated taps leave at most one pending check.
			StopCoroutine("NextFrameDispatch");
			StartCoroutine("NextFrameDispatch");
		}

		private IEnumerator NextFrameDispatch()
		{
			yield return null;
			if (!outfitStateModel1.IsDressedForOutside())
			{
				string title;
				string message;
				sfxChannel.Play(globalSounds.lockedSnd);
				GeneralDialogData data = new GeneralDialogData();
				title = textConfigModel.GetText("GoOutUndressedTitle", string.Empty);
				if(outfitStateModel1.IsDressedForOutsideWithoutShoes())
				{
					message = textConfigModel.GetText("GoOutWithoutShoesMessage", string.Empty);
				}
				else
				{
					message = textConfigModel.GetText("GoOutUndressedMessage", string.Empty);
				}

				data.buttons.Add(new BasicDialogButtonData("OK"));
				data.title = title;
				data.message = message;
				generalDialog.Show(data);
				yield break;
			}
			
			base.TrySwitchScene();
		}

		protected override void DoSwitchScene ()
		{
			sfxChannel.Play(globalSounds.tapSnd);
			styleMeterService.CalculateStyleOnLeaveHome();
			base.DoSwitchScene ();
		}
	}
}
