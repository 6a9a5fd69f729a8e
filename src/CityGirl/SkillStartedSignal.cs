/*
 * Signal carrying the skill whose current level received its first click.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class SkillStartedSignal:Signal<SkillData>
	{
		public SkillStartedSignal ()
		{
		}
	}
}
