/*
 * Signal type carrying a single string argument per dispatch.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class VisitLogRewardSignal: Signal<string>
	{
	}
}
