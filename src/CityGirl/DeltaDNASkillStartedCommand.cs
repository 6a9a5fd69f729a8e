/*
 * Records a skillStarted analytics event that holds only the fields the skill base command's
 * builder fills in.
 */
using strange.extensions.injector.api;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNASkillStartedCommand: DeltaDNABaseSkillCommand
	{
		public DeltaDNASkillStartedCommand()
		{
		}

		public override void Execute ()
		{
			GameEvent eventBuilder = CreateSkillsEventBuilder("skillStarted");
			RecordEvent(eventBuilder);
		}
	}
}
