/*
 * Generic list of LevelUpUnlockItemView rows, one per UnlockedItemData.
 */
namespace TabTale.CityGirl
{
    public class LevelUpUnlockedItemsListView : GenericViewList<LevelUpUnlockItemView, UnlockedItemData, string>
    {
    }
}
