/*
 * Strange signal whose single payload is a BorrowData describing a borrow or a preview.
 */
using TabTale;
using TabTale.CityGirl;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class BorrowItemRequestSignal : Signal<BorrowData>
	{}
}
