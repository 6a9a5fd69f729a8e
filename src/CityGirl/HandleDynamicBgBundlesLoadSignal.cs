/*
 * Parameterless Strange signal; FirstSceneStartedCommand dispatches it after static bundles are
 * handled.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class HandleDynamicBgBundlesLoadSignal : Signal
    {
    }
}
