namespace TabTale.CityGirl
{
	/// <summary>
	/// Bound in GameContext for state that is never synced; nothing in the game reads or writes
	/// it yet, so it holds nothing.
	/// </summary>
	public class UnSyncStateModel
	{
	}
}
