/*
 * Generic list of RequirementItemView rows filled from RequirementItemData; SkillItemView sets its
 * items.
 */
namespace TabTale.CityGirl
{
	public class SkillRequirementListView : GenericViewList<RequirementItemView, RequirementItemData, string>
	{
	}
}
