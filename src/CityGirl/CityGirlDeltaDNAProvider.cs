using DeltaDNA;
using TabTale.Analytics;

namespace TabTale.CityGirl
{
	/// <summary>
	/// The game's DeltaDNA module. Whether analytics is active for the player is kept in a player
	/// pref ("True"/"False", first set from the server) and mirrored in the player's DeltaTrue and
	/// DeltaFalse flags; events of a player flagged DeltaFalse are not recorded.
	/// </summary>
	public class CityGirlDeltaDNAProvider : DeltaDNAProvider
	{
		private const string DeltaActiveDataKey = "DeltaActiveData";

		[Inject]
		public PlayerStateModel playerStateModel { get; set; }

		public override void RecordEvent(GameEvent gameEvent)
		{
			if (playerStateModel != null && playerStateModel.TestFlag("DeltaFalse"))
				return;

			base.RecordEvent(gameEvent);
		}

		public static void SaveDeltaActiveData(string active)
		{
			PlayerPrefs.SetString(DeltaActiveDataKey, active);
		}

		/// <summary>
		/// Null or empty while nothing is stored.
		/// </summary>
		public static string LoadDeltaActiveData()
		{
			return PlayerPrefs.GetString(DeltaActiveDataKey);
		}
	}
}
