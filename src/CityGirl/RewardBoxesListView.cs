/*
 * Binds RewardBoxView cells to reward item data through the generic list view.
 */
namespace TabTale.CityGirl
{
	public class RewardBoxesListView : GenericViewList<RewardBoxView, RewardItemData, string>
	{
	}
}
