/*
 * Toggle list of store tabs, each identified by a string id.
 */
namespace TabTale.CityGirl
{
	public class StoreTabListView : ToggleViewList<StoreTabView, string, string>
	{
	}
}
