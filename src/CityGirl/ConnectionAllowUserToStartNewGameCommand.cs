/*
 * Shows a dialog with no close button when Facebook login brings a different user, offering two
 * buttons that each dispatch a signal with a ConflictData. "New game" sends SwitchUserSignal,
 * whose command switches the sync service to the given player id. "Saved game" sends
 * KeepPlayingWithSameNetworkSignal, whose command logs out when the network is Facebook.
 */
using System;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    class ConnectionAllowUserToStartNewGameCommand : Command
    {
	    // Injects
	    [Inject]	public NewSocialPlayerData			newPlayerData		{ get; set; }
	    [Inject]	public IGeneralDialogService		generalDialog		{ get; set; }
	    [Inject]	public SwitchUserSignal				switchUserSignal	{ get; set; }
	    [Inject]	public ISocialNetworkService		iSocialNetworkService	{ get; set; }
	    [Inject]	public KeepPlayingWithSameNetworkSignal	keepPlayingWithSameNetworkSignal	{ get; set; }
		[Inject] public ToggleLoadingDialogSignal toggleLoadingDialogSignal { get; set; }
	    // Injects

	    public override void Execute()
	    {
		    GeneralDialogData dialogData = new GeneralDialogData ();
		    dialogData.title = "Load Game?";
		    dialogData.hasCloseButton = false;
			dialogData.message = String.Format("You're trying to connect to Facebook with a different user. You can start a " +
                "new game with this user, or play your saved game without connecting to Facebook. \n" +
                "Note: you'll be able to return to your saved game later.");

		    // The new-game choice passes the literal id "0" to the switch, not the incoming
		    // player's id.
		    ConflictData conflictData = new ConflictData("0", newPlayerData.socialType, ConflictData.AnswerTypes.New);
		    dialogData.buttons.Add(new SignalDialogButtonData("New game", switchUserSignal, new[]{conflictData}));
		    // The variable is reused here; the first button already holds its own ConflictData
		    // instance.
		    conflictData = new ConflictData(newPlayerData.id, newPlayerData.socialType, ConflictData.AnswerTypes.Cancel);
				dialogData.buttons.Add(new SignalDialogButtonData("Saved game", keepPlayingWithSameNetworkSignal, new[]{conflictData}));
		    generalDialog.Show(dialogData);
	    }

	    private void RemoveLoadingDialog()
	    {
			toggleLoadingDialogSignal.Dispatch(new ToggleDialogData(false, false));
	    }
    }
}
