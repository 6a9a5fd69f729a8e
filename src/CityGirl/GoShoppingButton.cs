/*
 * Leave-home button whose uGUI Button is interactable only while the outfit model reports the
 * player dressed for outside. This is rechecked on every OnUpdate.
 */
using TabTale.AssetManagement;
using TabTale.SceneManager;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class GoShoppingButton : LeaveHomeBtn
	{
		[Inject]
		public OutfitStateModel outfitStateModel{ get; set; }
		
		UnityEngine.UI.Button uiButton;
		protected override void Start()
		{
			base.Start();
			// The Button is fetched after base.Start. OnUpdate writes to it without a null check.
			uiButton = GetComponent<UnityEngine.UI.Button>();
		}
		
		protected override void OnUpdate()
		{
			base.OnUpdate();
			uiButton.interactable = outfitStateModel.IsDressedForOutside(null, false);
		}
	}
}
