/*
 * Reports an item id and whether its unlock succeeded. ThemeItemView and PartyWizard listen to it.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{	
	public class UnlockEventItemResponseSignal : Signal<string, bool>
	{
		
	}
}
