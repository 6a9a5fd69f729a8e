/*
 * Animation-event target that opens the assigned inner pop-up panel when OnAnimationEnd is called.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace TabTale.CityGirl
{
	public class HomeClosetAnimationListener : MonoBehaviour {

		public InnerPopUpOpenClose openClosePanel;

		public void OnAnimationEnd()
		{
			openClosePanel.OpenPanel();
		}
	}
}
