/*
 * Declares the Strange signal types that carry mission events: task activation and success with
 * task data, mission activation and call end with a mission id string, and notifications with a
 * mission. The HUD update payload groups missions into new, updated and removed lists.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class MissionTaskActivatedSignal : Signal<TaskData>
	{
		// empty
	}

	public class MissionTaskSuccessSignal : Signal<TaskData>
	{
		// emtpy	
	}
	
	public class MissionActivatedSignal : Signal<string>
	{
		// empty
	}

	public class MissionCallEndedSignal : Signal<string>
	{
		// empty
	}

	public class MissionNotificationSignal : Signal<MissionData>
	{
		// empty
	}

	public class MissionHudUpdateSignal : Signal<MissionHudUpdateData>
	{
		// empty
	}

	public class MissionHudUpdateData
	{
		public bool hasNewSuccessTasks;
		/// <summary>
		/// The lists start empty rather than null, so a sender can add to them directly.
		/// </summary>
		public List<MissionData> newMissions = new List<MissionData>();
		public List<MissionData> updatedMissions = new List<MissionData>();
		public List<MissionData> removedMisisons = new List<MissionData>();

		public void CleanSteps(int currentStep)
		{
		}
	}

}
