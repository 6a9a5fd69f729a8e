/*
 * Opens the dialog named in the player state's pending-dialog field as an app modal. It does so
 * only when the player has a pending dialog and the modality manager holds no modal with that id,
 * so repeat runs add no duplicates.
 */
using UnityEngine;
using TabTale;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	class HandlePendingDialogCommand : Command
	{
		[Inject]	public IModalityManager						modalityManager					{ get; set; }
		[Inject]	public PlayerStateModel 					playerStateModel 				{ get; set; }
		[Inject]	public IGameApplication						gameApplication					{ get; set; }

		public override void Execute()
		{
			if(playerStateModel.HasPendingDialog()) {
				string dialog = playerStateModel.GetState().pendingDialog;
				if(modalityManager.GetById(dialog) == null)
					modalityManager.Add(new AppModalHandle(dialog), false);
			}
		}
	}
}
