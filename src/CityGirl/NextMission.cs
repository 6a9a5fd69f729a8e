/*
 * Links to a following mission by id, with an index and a flag for whether the link is taken when
 * the mission fails. The parameterless constructor leaves id null, onFail false and index 0. Clone
 * goes through the full constructor.
 */
namespace TabTale.CityGirl {
	[System.Serializable]
	public class NextMission {
		public int index;
		public string id;
		public bool onFail;

		public NextMission() {}
		public NextMission(string newId, bool newOnFail = false, int newIndex = 0) {
			id = newId;
			onFail = newOnFail;
			index = newIndex;
		}

		/// <summary>
		/// Example: index 3, id "m2" and onFail true print as [3] m2(onFail); with onFail false,
		/// nothing is appended.
		/// </summary>
		public string ToLogString() { return "[" + index + "] " + id + (!onFail ? string.Empty : "(onFail)"); }
		public NextMission Clone() { return new NextMission(id, onFail, index);	}
	}
}
