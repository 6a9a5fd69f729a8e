using System.Collections.Generic;

namespace TabTale
{
	/// <summary>
	/// Something that needs these assets loaded before it runs (a scene load step, for one).
	/// </summary>
	public interface IAssetRequirements
	{
		IEnumerable<AssetIdentity> Requirements { get; }
	}
}
