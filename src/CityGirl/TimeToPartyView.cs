/*
 * Countdown view for a party that draws an optional fill image and text. Both fields may be
 * unassigned, and each update checks for them. The countdown starts from a time that server time
 * derives from the due date and the PartyAttendingTime parameter, and it shows "Ready" when it
 * finishes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class TimeToPartyView : FormattedCountDownView
	{
		public Image fill;
		public Text timeToParty;

		protected override void Start ()
		{
			base.Start ();
			// Clears the fill and text at start, so nothing stale shows before the first update.
			SetDefaultUIValues();
		}

		private void SetDefaultUIValues()
		{
			if(fill != null)
			{
				fill.fillAmount = 0;
			}
			if(timeToParty != null)
			{
				timeToParty.text = string.Empty;
			}
		}
		
		protected override void UpdateFillAmount (float amount)
		{
			if(fill != null)
			{
				fill.fillAmount = amount;
			}
		}

		protected override void UpdateText (string text)
		{
			if(timeToParty != null)
			{
				timeToParty.text = text;
			}
		}

		protected override string GetSetDate (string dueDate)
		{
			// If the parameter is missing, 0 is passed to GetStartTime.
			int broadcastingTime = generalParameterConfigModel.GetInt("PartyAttendingTime", 0);
			return serverTime.GetStartTime (dueDate, broadcastingTime);
		}

		protected override string GetReadyString ()
		{
			return "Ready";
		}
	}
}
