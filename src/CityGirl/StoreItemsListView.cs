/*
 * Binds StoreItemView rows to StoreItemData items, keyed by string ids.
 */
namespace TabTale.CityGirl
{
	public class StoreItemsListView : GenericViewList<StoreItemView, StoreItemData, string>
	{
	}
}
