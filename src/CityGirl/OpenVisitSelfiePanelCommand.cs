/*
 * Hides the blocking loading dialog and then opens the visit selfie panel as a modal, passing it
 * the injected visit data.
 */
using UnityEngine;
using TabTale;

namespace TabTale.CityGirl {
	public class OpenVisitSelfiePanelCommand : OpenDialogCommand
	{
        [Inject]
        public VisitSharedData visitSharedData { get; set; }

        [Inject]
        public ToggleLoadingDialogSignal toggleLoadingDialogSignal { get; set; }

		public OpenVisitSelfiePanelCommand()
		{

		}

		public override void Execute()
		{
            // ToggleDialogData(false, true) means toggle the dialog off and skip its animation.
            toggleLoadingDialogSignal.Dispatch(new ToggleDialogData(false, true));
			modalityManager.Add(new AppModalHandle<VisitSharedData>(VisitMessage.pathToResource, visitSharedData), true);
		}
	}

    public class OpenVisitSelfiePanelSignal : strange.extensions.signal.impl.Signal<VisitSharedData>
	{

	}

}
