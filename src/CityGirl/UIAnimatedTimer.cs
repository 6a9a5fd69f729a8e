/*
 * Animated integer read as seconds and shown through the CountDownView's time format.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class UIAnimatedTimer : UIAnimtedInt
	{
		public CountDownView countDownView;
		
		protected override void Awake()
		{
			// The formatter is assigned before base.Awake, which draws the initial value with it.
			FormattingFunc = (int i) => {
				var timeSpan = TimeSpan.FromSeconds (i);
				return countDownView.GetFormattedTime(timeSpan);
			};
			base.Awake();
		} 
	}
}
