/*
 * Progress bar variant that also shows the skill's icon, its name with " Skill" appended, and the
 * next level number.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class SkillProgressBarView : ProgressBarView
	{
		public Image skillIcon;
		public Text uiSkillLevelText;
		public Text uiSkillNameText;

		public void SetData(SkillData skillData)
		{
			// Displays level + 1, so a skill at level 2 shows 3.
			uiSkillLevelText.text = (skillData.level+1).ToString();
			uiSkillNameText.text = skillData.GetSkillName () + " Skill";
			IconUtils.SetSkillIcon (skillIcon, skillData.GetSkillId());
		}
	}
}
