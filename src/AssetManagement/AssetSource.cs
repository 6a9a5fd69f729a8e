using UnityEngine;
using UnityEngine.UI;

namespace TabTale.AssetManagement
{
	public abstract partial class AssetSource : IAssetStore, IAssetSource
	{
	}
}
