/*
 * Start-party button that tints its label and check icon between an enabled colour and a dimmed
 * colour, and forwards clicks as OnClickEvent. Awake sets it to the dimmed look.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	[RequireComponent(typeof (Button))]
	public class PhoneStartPartyButton : GameView
	{
		/// <summary>
		/// Starts with an empty delegate, so it can be invoked without a null check.
		/// </summary>
		public event Action OnClickEvent = delegate{};

		public AnimationCurve maximumInviteesAnimationCurve;
		
		public Text setPartyText;
		public Image vIcon;
		
		private Button _btn;
		private bool _enabled;

		private Color _enabledColor = ColorUtils.HexToColor("ffffff");
		private Color _diabledColor = ColorUtils.HexToColor("939393");
		
		protected override void Awake()
		{
			base.Awake();
			_btn = GetComponent<Button>();
			ToggleEnabled(false);
		}

		/// <summary>
		/// Only the flag and the two tints change. OnClick forwards clicks whatever the flag holds.
		/// </summary>
		public void ToggleEnabled(bool enabled)
		{
			_enabled = enabled;
			setPartyText.color = (!enabled) ? _diabledColor : _enabledColor;
			vIcon.color = (!enabled) ? _diabledColor : _enabledColor;
		}
		
		public void OnClick()
		{
			OnClickEvent();
		}
	}
}
