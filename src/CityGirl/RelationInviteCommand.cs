/*
 * Sends a friend invitation through the relation model and, if requested, shows a confirmation
 * dialog built from fixed title, message and image path.
 */
namespace TabTale.CityGirl
{
	using strange.extensions.command.impl;

    public class RelationInviteCommand : Command
	{
		[Inject]
		public string id { get; set; }

		[Inject]
		public bool showInviteMsg { get; set; }

		[Inject]
		public PlayerStateData playerStateData { get; set; }

		[Inject]
		public RelationSharedModel relationModel { get; set; }

		[Inject]
		public CurrencyStateModel currencyModel { get; set; }

		[Inject]
		public IGeneralDialogService generalDialog { get; set; }

		public void ShowInvitationSentDialog()
		{
			GeneralDialogData d = new GeneralDialogData();
			d.title = "Add Friend";
			d.message = "Friend Invitation Sent!";
			d.imagePrefabPath = "Dialogs/vPrefab";
			generalDialog.Show(d, true);
		}

		public override void Execute()
		{
			bool inviteResult = relationModel.Invite(id, playerStateData);
			if (!inviteResult)
			{
				// A false result from Invite is only logged, and execution continues.
				Logger.LogWarning("RelationInviteCommand", "relationModel.Invite failed with id :"+id);
			}

			// The dialog depends only on showInviteMsg, not on whether Invite returned true.
			if (showInviteMsg)
			{
				ShowInvitationSentDialog();
			}
		}
	}
}
