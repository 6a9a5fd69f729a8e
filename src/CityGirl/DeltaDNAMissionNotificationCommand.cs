/*
 * Records a "phoneCallRinging" event for the injected mission, with the shared phone-call fields
 * filled in by AddPhoneCallBaseParams from DeltaDNAPhoneCallBaseCommand.
 */
using DeltaDNA;

namespace TabTale.CityGirl
{
	internal class DeltaDNAMissionNotificationCommand : DeltaDNAPhoneCallBaseCommand
	{
		public DeltaDNAMissionNotificationCommand() {}

		#region Strange Injections

		[Inject]
		public MissionData missionData {get; set;}

		#endregion

		#region implemented abstract members of Command

		public override void Execute ()
		{
			var eventBuilder = new GameEvent("phoneCallRinging");
			AddPhoneCallBaseParams(eventBuilder, missionData);
			RecordEvent(eventBuilder);
		}

		#endregion


	}
}
