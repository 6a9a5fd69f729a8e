/*
 * Signal carrying a JobData; WorkControllerView dispatches it with the current job to open the
 * contract modal.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class OpenJobContractSignal : Signal<JobData>
    {

    }
}
