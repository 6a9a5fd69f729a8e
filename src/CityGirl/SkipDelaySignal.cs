/*
 * Signal type carrying one SkipDelayExtraData per dispatch.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class SkipDelaySignal: Signal<SkipDelayExtraData>
	{
	}
}
