using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// The panel that flying reward pickups are put in. A pickup starts where its reward came from:
	/// a world point, seen through worldCamera when one is set, else already a panel point.
	/// </summary>
	public class RewardPickupsView : MonoBehaviour
	{
		public Camera worldCamera;

		public void PlaceRewardInPickupsPanel(GameObject pickup, Vector3 origin)
		{
			pickup.transform.SetParent(transform, false);
			pickup.transform.position = worldCamera != null ? worldCamera.WorldToScreenPoint(origin) : origin;
			var local = pickup.transform.localPosition;
			local.z = 0;
			pickup.transform.localPosition = local;
			pickup.SetActive(true);
		}
	}
}
