/*
 * Records a phoneCallResult analytics event with the player's answer, after finding the mission
 * that owns the finished call's conversation.
 */
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using TabTale.CityGirl;
using DeltaDNA;

namespace TabTale.CityGirl
{
	internal class DeltaDNAPhoneCallDoneCommand: DeltaDNAPhoneCallBaseCommand
	{
		[Inject]
		public PhoneCallDoneData phoneCallData { get; set;}

	    [Inject]
	    public MissionStateModel missionStateModel { get; set; }

		public DeltaDNAPhoneCallDoneCommand()
		{
		}

		public override void Execute ()
		{
            var missionData = missionStateModel.GetMissionWithCall(phoneCallData.conversationId);
		    // If no mission matches, nothing is recorded, because the base params need mission
		    // data.
		    if (missionData == null) return;

			var eventBuilder = new GameEvent("phoneCallResult");
			AddPhoneCallBaseParams(eventBuilder, missionData);
			
			eventBuilder.AddParam("phoneCallResult", phoneCallData.answer);

			RecordEvent(eventBuilder);
		}
	}
}
