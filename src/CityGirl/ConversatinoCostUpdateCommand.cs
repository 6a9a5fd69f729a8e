/*
 * Passes the injected conversation id to MeetupStateModel.UpdateMeetupPaidCost, which holds all of
 * the cost logic.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class ConversatinoCostUpdateCommand : Command
	{
		[Inject] public string convId { get; set; }
		[Inject] public MeetupStateModel meetupStateModel { get; set; }

		public override void Execute()
		{
			meetupStateModel.UpdateMeetupPaidCost(convId);
		}
	}
}
