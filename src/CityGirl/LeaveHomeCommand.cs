/*
 * Lets the player leave home for the injected target scene only when the outfit counts as dressed
 * for outside. A successful exit computes the style score, then switches scene and plays the tap
 * sound. Otherwise the locked sound plays and an OK dialog explains why, with a separate message
 * when only the shoes are missing. Dialog texts come from text config keys.
 */
using System;
using strange.extensions.command.impl;
using TabTale.SceneManager;

namespace TabTale.CityGirl
{
	public class LeaveHomeCommand : Command
	{
		[Inject]	public String									goToScene						{ get; set; }
		[Inject]	public ISceneManager							sceneManager					{ get; set; }
		[Inject]	public OutfitStateModel				outfitStateModel				{ get; set; }
		[Inject]	public IGeneralDialogService		        generalDialog						{ get; set; }
		[Inject]	public TextConfigModel				        textConfigModel						{ get; set; }
		[Inject]	public SfxChannel 							        sfxChannel 							{ get; set; }
		[Inject]	public GlobalSounds					        globalSounds						{ get; set; }
		[Inject]	public StyleMeterService					styleMeterService					{ get; set; }
		public override void Execute()
		{
			if(outfitStateModel.IsDressedForOutside())
			{
				// Style is calculated before the scene switch, while the home outfit is still
				// current.
				styleMeterService.CalculateStyleOnLeaveHome ();
				sceneManager.SwitchScene(goToScene);
				sfxChannel.Play(globalSounds.tapSnd);
			}
			else
			{
				sfxChannel.Play(globalSounds.lockedSnd);

				// This check runs only after the full check has failed, so it singles out the
				// missing-shoes case.
				if(outfitStateModel.IsDressedForOutsideWithoutShoes())
				{
					GeneralDialogData dialogData = new GeneralDialogData ();
					dialogData.title = textConfigModel.GetText("GoOutUndressedTitle", String.Empty);
					dialogData.message = textConfigModel.GetText("GoOutWithoutShoesMessage", String.Empty);
					dialogData.buttons.Add(new BasicDialogButtonData("OK"));
					generalDialog.Show(dialogData);
				}
				else
				{
					GeneralDialogData dialogData = new GeneralDialogData ();
					dialogData.title = textConfigModel.GetText("GoOutUndressedTitle", String.Empty);
					dialogData.message = textConfigModel.GetText("GoOutUndressedMessage", String.Empty);
					dialogData.buttons.Add(new BasicDialogButtonData("OK"));
					generalDialog.Show(dialogData);
				}
			}
		}
	}
}
