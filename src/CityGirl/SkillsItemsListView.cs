/*
 * Generic list of SkillItemView rows built from SkillConfigData; SkillsPanelView fills it and
 * hooks each row's events.
 */
namespace TabTale.CityGirl
{
	public class SkillsItemsListView : GenericViewList<SkillItemView, SkillConfigData, string>{}
}
