/*
 * Asks whether to load the game saved on the newly connected social account or keep the current
 * game. It first hides the loading dialog. It then shows a dialog with no close button and a title
 * taken from text config. One button dispatches SwitchUserSignal with a Load answer for the
 * account's id; the other dispatches KeepPlayingWithSameNetworkSignal with a Cancel answer.
 */
using System;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class ConnectionAllowUserToSwitchUserCommand : Command
    {
	    // Injects
	    [Inject]	public NewSocialPlayerData			newPlayerData		{ get; set; }
	    [Inject]	public IGeneralDialogService		generalDialog		{ get; set; }
	    [Inject]	public SwitchUserSignal				switchUserSignal	{ get; set; }
	    [Inject]	public TextConfigModel				textConfigModel		{ get; set; }
	    [Inject]	public KeepPlayingWithSameNetworkSignal	keepPlayingWithSameNetworkSignal	{ get; set; }
		[Inject] public ToggleLoadingDialogSignal toggleLoadingDialogSignal { get; set; }
	    // Injects

	    public override void Execute()
	    {
		    // The loading overlay is dismissed before the question dialog is shown.
		    RemoveLoadingDialog();
		    GeneralDialogData dialogData = new GeneralDialogData ();
		    dialogData.title = textConfigModel.GetText("LoadGameTitle", String.Empty);
		    dialogData.hasCloseButton = false;

			dialogData.message = String.Concat("You have a game saved to your ", newPlayerData.socialType, 
			      	" account.\n", "use your saved game, or your current game?");
				// Both answers carry the incoming player's id; only the answer type and the target
				// signal differ.
				ConflictData conflictData = new ConflictData(newPlayerData.id, newPlayerData.socialType, ConflictData.AnswerTypes.Load);
				dialogData.buttons.Add(new SignalDialogButtonData("Load saved game", switchUserSignal, new[]{conflictData}));
				conflictData = new ConflictData(newPlayerData.id, newPlayerData.socialType, ConflictData.AnswerTypes.Cancel);
				dialogData.buttons.Add(new SignalDialogButtonData("Use this game", keepPlayingWithSameNetworkSignal, new[]{conflictData}));		    generalDialog.Show(dialogData);
	    }

	    private void RemoveLoadingDialog()
	    {
			toggleLoadingDialogSignal.Dispatch(new ToggleDialogData(false, false));
	    }
   }
}
