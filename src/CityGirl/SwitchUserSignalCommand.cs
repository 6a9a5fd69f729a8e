/*
 * Switches the social sync service to the player id in the injected ConflictData, as chosen by a
 * conflict dialog button.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
    class SwitchUserSignalCommand : Command
    {
	    // Injects
	    [Inject]	public ConflictData	conflictData	{ get; set; }
	    [Inject]	public SocialSyncService	socialSync		{ get; set; }
	    // Injects

	    public override void Execute()
	    {
		    socialSync.SwitchUser(conflictData.playerId);
	    }
    }
}
