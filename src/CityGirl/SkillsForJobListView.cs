/*
 * Displays SkillData items as SkillForJobItemView rows through the generic list base, adding
 * nothing.
 */
using System;

namespace TabTale.CityGirl
{
	public class SkillsForJobListView : GenericViewList<SkillForJobItemView, SkillData, String>
	{

	}
}
