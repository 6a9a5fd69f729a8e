using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// Carries the position where a flying reward landed.
	/// </summary>
	public class RewardLandSignal : Signal<Vector3>
	{
	}

	public class RewardStartCollectAnimSignal : Signal
	{
	}
}
