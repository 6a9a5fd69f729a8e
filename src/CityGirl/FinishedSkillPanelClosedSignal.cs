/*
 * Parameterless signal: the finished-skill panel dispatches it on collect, and the skill
 * controller then restarts its opening conversation.
 */
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class FinishedSkillPanelClosedSignal : Signal
	{
	}
}
