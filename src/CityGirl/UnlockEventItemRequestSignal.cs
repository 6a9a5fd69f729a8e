/*
 * Carries an item id and its cost, the same types UnlockEventItemCommand takes as itemId and
 * costData.
 */
using strange.extensions.signal.impl;
using TabTale;

namespace TabTale.CityGirl
{	
	public class UnlockEventItemRequestSignal : Signal<string, CostData>
	{
		
	}
}
