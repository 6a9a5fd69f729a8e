namespace TabTale.CityGirl
{
	/// <summary>
	/// Context plugin defines a strange context which extends the base game context 
	/// </summary>
	public interface IContextPlugin
	{
		/// <summary>
		/// Binds the specified gameContext.
		/// </summary>
		/// <param name="gameContext">Game context.</param>
		/// <remarks>
		/// Return false if the context can not, for any reasion, run.
		/// </remarks>
		bool Bind(GameContext gameContext);
	}
}
