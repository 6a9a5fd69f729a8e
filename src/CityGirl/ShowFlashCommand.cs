/*
 * Spawns the flash effect panel prefab under the camera canvas.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;

namespace TabTale.CityGirl
{
	public class ShowFlashCommand : Command
	{
		const string path = "GenericUI/FlashEffectPanel";

		public override void Execute() 
		{
			GameObject prefab = Resources.Load<GameObject>(path);
			GameObject flash = GameObject.Instantiate (prefab);
			// An object tagged ConnectToCamaraCanvas must exist. SetParent with false keeps the
			// prefab's local layout instead of its world position.
			Transform parent = GameObject.FindGameObjectWithTag ("ConnectToCamaraCanvas").transform;
			flash.transform.SetParent (parent, false);
		}
	}
}
