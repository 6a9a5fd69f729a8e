/*
 * Wraps the map's list of BuildingStateData. Clone deep-copies each building, and GetBuildingState
 * returns a copy of the first building with a matching id, or null when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	[Serializable]
	public class MapStateData : IStateData
	{
		public List<BuildingStateData>	buildingStates;

		public string GetStateName()
		{
			return "mapState";
		}

		public string ToLogString()
		{
			// Assumes buildingStates is non-null; an empty list yields only the header line.
			string log = "BuildingState: (" + buildingStates.Count + " buildings)\n";
			foreach(var building in buildingStates)
				log += building.ToLogString() + "\n";
			
			return log;
		}

		public IStateData Clone()
		{
			var clone = new MapStateData();
			clone.buildingStates = buildingStates.Select(building => building.Clone() as BuildingStateData).ToList();
			return clone;
		}

		public BuildingStateData GetBuildingState(string id)
		{
			var building = buildingStates.FirstOrDefault(state => state.id == id);

			return building != null ? building.Clone() as BuildingStateData : null;
		}
	}
}
