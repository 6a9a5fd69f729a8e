/*
 * Signal carrying an action id and the skill whose button was clicked.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class SkillActionSignal:Signal<string,SkillData>
	{
		public SkillActionSignal ()
		{
		}
	}
}
