using System.Collections.Generic;

namespace TabTale.CityGirl
{
	/// <summary>
	/// The rows that changed on the client since the last sync: each state's JSON by state name,
	/// and each shared table's changed rows as JSON.
	/// </summary>
	public class SyncUpdates
	{
		public Dictionary<string, string> playerData = new Dictionary<string, string>();
		public Dictionary<string, List<string>> sharedData = new Dictionary<string, List<string>>();
	}
}
