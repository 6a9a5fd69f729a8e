/*
 * Signal with one string argument, matching the single string that ConversatinoCostUpdateCommand
 * injects.
 */
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class ConversatinoCostUpdateSignal : Signal<string>
	{
	}
}
