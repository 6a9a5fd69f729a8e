/*
 * Signal carrying the skill that has just been levelled up.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class SkillCompleteSignal:Signal<SkillData>
	{
		public SkillCompleteSignal ()
		{
		}
	}
}
