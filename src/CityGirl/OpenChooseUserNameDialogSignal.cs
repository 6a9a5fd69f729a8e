/*
 * Parameterless signal, fitting OpenChooseUserNameDialogCommand, which needs no payload.
 */
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class OpenChooseUserNameDialogSignal : Signal
	{
	}
}
