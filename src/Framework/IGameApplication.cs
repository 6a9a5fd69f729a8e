namespace TabTale
{
	/// <summary>
	/// The application as the game context and the views see it.
	/// </summary>
	public partial interface IGameApplication
	{
		ModuleContainer ModuleContainer { get; }
	}
}
