using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	/// <summary>
	/// The HUD note that followers were lost: how many and why. It closes by itself after the
	/// timeout, or when tapped.
	/// </summary>
	public class FollowersLostPanelView : MonoBehaviour
	{
		public Text amountTxt;
		public Text reasonTxt;

		public event Action PanelOpenEvent = delegate { };
		public event Action PanelCloseEvent = delegate { };

		private bool _isOpen;

		public void Show(int amount, string reason, int timeout)
		{
			amountTxt.text = "-" + NumberUtils.FormatNumber(amount);
			reasonTxt.text = reason;
			gameObject.SetActive(true);
			LeanTween.cancel(gameObject);
			LeanTween.delayedCall(gameObject, timeout, Close);
			if (!_isOpen)
			{
				_isOpen = true;
				PanelOpenEvent();
			}
		}

		/// <summary>
		/// Also called by the panel's button.
		/// </summary>
		public void Close()
		{
			if (!_isOpen)
				return;
			_isOpen = false;
			LeanTween.cancel(gameObject);
			gameObject.SetActive(false);
			PanelCloseEvent();
		}
	}
}
