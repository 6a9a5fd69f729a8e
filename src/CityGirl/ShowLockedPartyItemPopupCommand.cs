/*
 * Command run with a target transform and an event item. It hides any lock popup already in the
 * scene, creates the locked-item popup prefab as a child of the target and hands the item to the
 * popup's EventLockView.
 */
using TabTale.AssetManagement;
using UnityEngine;

namespace TabTale.CityGirl
{
	public class ShowLockedPartyItemPopupCommand : strange.extensions.command.impl.Command
	{
		[Inject]
		public Transform targetTransform { get; set; }

		[Inject]
		public EventFeatureData itemData { get; set; }

		[Inject]
		public IAssetManager assetManager { get; set; }
		
		private void HideOldUnlockPopup ()
		{
			EventLockView view = GameObject.FindObjectOfType<EventLockView> ();
			if (view != null) {
				view.Hide ();
			}
		}

		public override void Execute ()
		{
			HideOldUnlockPopup();
			var prefab = assetManager.GetResource<GameObject>("Phone/PhoneItemLockedPopUp");
			var instance = UnityEngine.GameObject.Instantiate<GameObject>(prefab);
			// Passing false keeps the prefab's local position and scale, so the popup is placed
			// relative to the target.
			instance.transform.SetParent(targetTransform, false);
			// Forces the canvas layout to update before SetData runs on the new popup.
			Canvas.ForceUpdateCanvases();
			instance.GetComponent<EventLockView>().SetData(this.itemData);
		}
	}
}
