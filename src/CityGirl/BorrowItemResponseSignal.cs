/*
 * Strange signal pairing a BorrowData with a bool; the borrow command sets the bool to whether the
 * result was Success.
 */
using TabTale;
using TabTale.CityGirl;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class BorrowItemResponseSignal : Signal<BorrowData, bool>
	{}
}
