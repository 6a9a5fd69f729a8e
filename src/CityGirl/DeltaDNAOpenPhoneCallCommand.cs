/*
 * Records a "phoneCallAnswer" event for the injected mission, using AddPhoneCallBaseParams from
 * DeltaDNAPhoneCallBaseCommand for the shared phone-call fields.
 */
using DeltaDNA;

namespace TabTale.CityGirl
{	
	internal class DeltaDNAOpenPhoneCallCommand : DeltaDNAPhoneCallBaseCommand
	{
		public DeltaDNAOpenPhoneCallCommand() {}

		#region Strange Injections

		[Inject]
		public MissionData missionData {get; set;}

		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			var eventBuilder = new GameEvent("phoneCallAnswer");
			AddPhoneCallBaseParams(eventBuilder, missionData);
			RecordEvent(eventBuilder);
		}

		#endregion


	}
}
