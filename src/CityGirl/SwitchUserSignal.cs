/*
 * Strange signal carrying the ConflictData chosen in a conflict dialog.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
		public class SwitchUserSignal : Signal<ConflictData>
		{
		};
}
