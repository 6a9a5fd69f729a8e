/*
 * Defines the mission type names as string constants.
 */
using UnityEngine;

namespace TabTale.CityGirl {
	public class MissionType {
		public const string Standard = "Standard";
		public const string Selector = "Selector";
		public const string Template = "Template";
	}
}
