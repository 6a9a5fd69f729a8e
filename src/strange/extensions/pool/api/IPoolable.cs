namespace strange.extensions.pool.api
{
	/// <summary>
	/// When pooling Commands, Events or other critters, the managed instance shoud be 
	/// designed to inform the Pool when it is no longer needed.
	/// 
	/// Call Retain() to indicate you will be holding but NOT Pooling the instance.
	/// Call Release() to indicate you will inform the pool when the instance is no longer needed.
	/// </summary>
	public interface IPoolable
	{
		/// <summary>
		/// Allows object to reset itself. Clear collections, Empty any unused or non-primitive
		/// variables, etc. Think of it as the loading dock at a warehouse -- never the front door.
		/// </summary>
		void Restore();
		/// Indicate that the instance will NOT be pooled. Nulls out the pool for the instance.
		void Retain();
		///	Indicate that the instance is no longer needed. 
		void Release();
		/// Returns whether or not the instance cleans up following injection. @see strange.extensions.pooling.api.IPoolable 
		bool retain { get; }
	}
}
