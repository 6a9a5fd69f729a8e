/*
 * Animated integer that also drives a Slider. The slider's min and max back the Min and Max
 * properties.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace TabTale.CityGirl
{
	public class UIAnimtedBar : UIAnimtedInt
	{		
		public Slider slider;
		public string format = string.Empty;

		public event Action<float> OnNormalizedValueUpdated = (float f) => { };

		public int Min
		{
			get { return (int)slider.minValue; }
			set { slider.minValue = value; }
		}
		
		public int Max
		{
			get { return (int)slider.maxValue; }
			set { slider.maxValue = value; }
		}
		
		protected override void UpdateValue (float val)
		{
			base.UpdateValue(val);
			if(format!=string.Empty)
			{			
				// With a format string, {0} is the floored shown value, {1} is Max and {2} is Min.
				valueTxt.text = string.Format(format, Mathf.FloorToInt(_animValue), Max, Min);
			}
			// When Min equals Max, both the slider update and the normalized event are skipped.
			if (Min == Max)
				return; 
			
			slider.value = val;
			// The normalized value divides by Max only: 30 with Max 60 gives 0.5 whatever Min is.
			OnNormalizedValueUpdated(val/Max);
		}

		public bool IsFull { get { return Value >= Max; } }
	}
}
