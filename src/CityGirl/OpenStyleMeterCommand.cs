/*
 * Opens the style meter panel. The style score is calculated before the panel is added as a modal,
 * and the UI is then toggled off.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class OpenStyleMeterCommand : OpenDialogCommand
    {
        public OpenStyleMeterCommand()
        {

        }

        [Inject]
        public ToggleUISignal toggleUISignal { get; set; }

        [Inject]
        public StyleMeterService styleMeterService { get; set; }

        public override void Execute()
        {
            styleMeterService.CalculateStyleOnEnterJob();

            // Unlike the other dialog commands shown, this passes false as the second argument to
            // Add.
            modalityManager.Add(new AppModalHandle<string>("StyleMeter/StyleMeterPanel"), false);
            toggleUISignal.Dispatch(false);
        }
    }

    public class OpenStyleMeterSignal : strange.extensions.signal.impl.Signal
    {

    }
}
