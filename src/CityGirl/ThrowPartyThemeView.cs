/*
 * Phone panel for choosing a party theme. Opening it runs no extra setup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class ThrowPartyThemeView : PhonePanelView
	{
		protected override void OnOpenPanel ()
		{
		}
	}
}
