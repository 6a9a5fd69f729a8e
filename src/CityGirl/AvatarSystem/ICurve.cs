namespace TabTale
{
	/// <summary>
	/// A value that changes over time, read at a given time.
	/// </summary>
	public interface ICurve<T>
	{
		T Get(float time);
	}
}
