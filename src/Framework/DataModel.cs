using System;

namespace TabTale.GameServices
{
	/// <summary>
	/// A record of the local game database (GameDB and its repositories), stored by its Id; a new
	/// one gets a fresh unique Id.
	/// </summary>
	public abstract class DataModel
	{
		protected DataModel()
		{
			Id = Guid.NewGuid().ToString("N");
		}

		public string Id { get; set; }
	}
}
