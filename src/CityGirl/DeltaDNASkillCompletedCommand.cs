/*
 * Records a skillCompleted analytics event built by the skill base command. It adds the player's
 * current level in each of four skills, looked up by name.
 */
using strange.extensions.injector.api;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNASkillCompletedCommand: DeltaDNABaseSkillCommand
	{
		public DeltaDNASkillCompletedCommand()
		{
		}

		public override void Execute ()
		{
			GameEvent eventBuilder = CreateSkillsEventBuilder("skillCompleted");
			
			eventBuilder.AddParam("skillLevelFitness", skillStateModel.GetLevelOfSkill("Fitness"));	
			// The lookup key is Dancing, while the param is named skillLevelDance.
			eventBuilder.AddParam("skillLevelDance", skillStateModel.GetLevelOfSkill("Dancing"));
			eventBuilder.AddParam("skillLevelCreativity", skillStateModel.GetLevelOfSkill("Creativity"));	
			eventBuilder.AddParam("skillLevelPerforming", skillStateModel.GetLevelOfSkill("Performing"));
			RecordEvent(eventBuilder);
		}
	}
}
