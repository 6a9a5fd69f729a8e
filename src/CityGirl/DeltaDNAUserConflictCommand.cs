/*
 * Records a userConflict analytics event with the conflicting player id and the answer chosen.
 */
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNAUserConflictCommand: DeltaDNABaseCommand
	{
		[Inject]
		public ConflictData conflictData { get; set;}

		public DeltaDNAUserConflictCommand()
		{
		}

		public override void Execute()
		{
			GameEvent eventBuilder = new GameEvent("userConflict");
			eventBuilder.AddParam("connectedUserID", conflictData.playerId);

			// Facebook conflicts name the social platform, and any other network reports the
			// device platform instead, so exactly one of the two params is sent.
			if (conflictData.socialNetwork == SocialStateData.Network.Facebook)
 			{
				 eventBuilder.AddParam("socialPlatform", "FACEBOOK");
			} else {
				eventBuilder.AddParam("userPlatform", UnityEngine.Application.platform.ToString());
			}
			eventBuilder.AddParam("userConflictAnswer", conflictData.answer.ToString());

			RecordEvent(eventBuilder);
		}
	}
}
