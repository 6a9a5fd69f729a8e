/*
 * Shows or hides the blocking loading dialog according to the injected ToggleDialogData.
 * ToggleDialogData is serializable and holds an on/off flag and a skip-animation flag.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl {
	public class ToggleLoadingDialogCommand : Command {
		const string LOADING_DIALOG_ID = "LoadingDialog";

		public ToggleLoadingDialogCommand() {

		}

		[Inject]
		public ToggleDialogData toggleDialogData { get; set; }

		public override void Execute () {
			Debug.Log("ToggleLoadingDialogCommand called with + " + toggleDialogData.toggleOn);
			BlockingLoadingDialogView.Toggle(toggleDialogData.toggleOn);
		}
	}

    [System.Serializable]
    public class ToggleDialogData
    {
        /// <summary>
        /// The parameterless constructor leaves both flags false.
        /// </summary>
        public ToggleDialogData()
        {}

        public ToggleDialogData(bool toggle, bool skipAnim)
        {
            toggleOn = toggle;
            skipAnimation = skipAnim;
        }

        public bool toggleOn { get; set; }
		public bool skipAnimation { get; set; }
	}

    public class ToggleLoadingDialogSignal : strange.extensions.signal.impl.Signal<ToggleDialogData>
	{

	}
}
