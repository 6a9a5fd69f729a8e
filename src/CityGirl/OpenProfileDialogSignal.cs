/*
 * Parameterless signal, fitting OpenProfileDialogCommand, which injects no payload.
 */
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class OpenProfileDialogSignal : Signal
	{
	}
}
