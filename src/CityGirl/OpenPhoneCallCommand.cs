/*
 * Opens the phone call modal with the injected mission as its data, then dispatches the
 * chase-destination signal with false.
 */
using UnityEngine;
using TabTale;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class OpenPhoneCallCommand : Command 
	{

		[Inject] public MissionData missionData { get; set; }
		[Inject] public IModalityManager modalityManager { get; set; }
		[Inject] public ChaseDestinationSignal chaseDestinationSignal { get; set; }

		public override void Execute()
		{
			modalityManager.Add(new AppModalHandle<MissionData>("PhoneCall/PhoneCall", missionData));
			chaseDestinationSignal.Dispatch(false);
		}
	}
}
