/*
 * Reports the end of a mission phone call to the mission model, passing the conversation id and
 * the answer from the injected call data.
 */
using TabTale;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	class PhoneCallDoneCommand : Command
	{
		[Inject] public PhoneCallDoneData phoneCallData{ get; set; }
		[Inject] public MissionStateModel missionStateModel { get; set; }

		public override void Execute()
		{
			missionStateModel.MissionCallEnded(phoneCallData.conversationId, phoneCallData.answer);
		}
	}
}
