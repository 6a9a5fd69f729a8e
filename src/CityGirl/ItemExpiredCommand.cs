/*
 * Shows the borrow-expired modal for the item named by ItemExpiredSignal, using the modality
 * manager inherited from OpenDialogCommand.
 */
using strange.extensions.command.impl;
using UnityEngine;
using TabTale.CityGirl;

namespace TabTale.CityGirl
{
	public class ItemExpiredCommand : OpenDialogCommand
	{
		[Inject]
		public string expiredItem {get;set;}

		public override void Execute ()
		{
			modalityManager.Add (new AppModalHandle<string> ("Visit/BorrowExpiredModal", expiredItem), true);
		}
	}
}
