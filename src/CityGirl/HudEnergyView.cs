/*
 * HUD property view whose animated value is an energy bar; Max, Current and suspended-value
 * changes are forwarded to the UIAnimtedBar.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
	public class HudEnergyView : HudPropertyView
	{
		private UIAnimtedBar _energyBar;

		protected override void Awake ()
		{
			// Null when animValue is not a UIAnimtedBar.
			_energyBar = animValue as UIAnimtedBar;
			base.Awake ();
		}

		public int Max
		{
			get{return _energyBar.Max;}
			set{_energyBar.Max = value;}
		}

		public int Current
		{
			get{return _energyBar.Value;}
			set{_energyBar.Value = value;}
		}

		public void AddSuspendedValue(int val)
		{
			_energyBar.AddSuspendedValue(val);
		}

		public override void RemoveSuspendedValue(int val)
		{
			_energyBar.RemoveSuspendedValue(val);
		}
	}
}
