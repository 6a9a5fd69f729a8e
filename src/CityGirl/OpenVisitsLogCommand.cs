/*
 * Opens the visits log panel as a modal that closes when the player taps outside it.
 */
using UnityEngine;
using TabTale;

namespace TabTale.CityGirl
{
    public class OpenVisitsLogCommand : OpenDialogCommand
	{
        public OpenVisitsLogCommand()
        {

		}

		public override void Execute()
		{
			var appModal = new AppModalHandle(VisitsLogPanel.pathToResource);
			// Set before Add, so the flag is already on the handle when the modal is registered.
			appModal.IsCloseOnOutSideTap = true;
			modalityManager.Add(appModal, true);
		}
	}

    public class OpenVisitsLogSignal : strange.extensions.signal.impl.Signal
	{

	}
}
