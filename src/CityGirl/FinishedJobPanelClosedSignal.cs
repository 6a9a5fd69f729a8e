/*
 * Parameterless signal that the job finished panel dispatches after its collect click closes the
 * modal.
 */
using strange.extensions.command.impl;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using strange.extensions.mediation.api;
using TabTale.CityGirl;

namespace TabTale.CityGirl {
    public class FinishedJobPanelClosedSignal : strange.extensions.signal.impl.Signal {
    }
}
