/*
 * Serializable state holding the player's skill list under the state name it reports. It can print
 * the list for logging and deep-copy it skill by skill.
 */
namespace TabTale.CityGirl
{
	using System.Collections.Generic;
	using System.Linq;

	[System.Serializable]
	public class SkillStateData : IStateData
	{
		public static string StateName = "skillState";

		public List<SkillData> skills;

		public string GetStateName()
		{
			return StateName;
		}

		public string ToLogString()
		{
			string s = "{";

			if (skills != null)
			{
				// Each skill adds a space and id=level, so two skills print as "{ a=1 b=3}".
				s += skills.Aggregate(string.Empty, (text, next) => text + " " + next.id + "=" + next.level);
			}
			else
			{
				s += " no skills";
			}

			return s + "}";
		}

		public IStateData Clone()
		{
			var s = new SkillStateData();

			s.skills = skills.Select(item => item.Clone()).ToList();

			return s;
		}
	}
}
