namespace TabTale
{
	/// <summary>
	/// Something that keeps objects alive for as long as it lives (Retainer).
	/// </summary>
	public interface IRetainer
	{
	}

	/// <summary>
	/// A retainer of objects of type TObject.
	/// </summary>
	public interface IRetainer<TObject> : IRetainer where TObject : class
	{
	}
}
