/*
 * Declares StrangeIoC signals for setting, restoring after restart, and resetting avatar makeup.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class AvatarMakeupSetSignal : Signal<ItemPropertyData, ItemPropertyData> { }
	public class AvatarMakeupFixAfterRestartSignal : Signal { }
	public class AvatarMakeupResetSignal : Signal { }
}
