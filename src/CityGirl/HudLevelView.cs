/*
 * HUD property view for level and experience. The animated bar holds experience between
 * MinExpiriance and MaxExpiriance, and setting Level also writes it into levelTxt.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class HudLevelView : HudPropertyView
	{
		public Text levelTxt;

		private UIAnimtedBar _expirianceBar;

		private int _level;

		protected override void Awake ()
		{
			base.Awake ();
			_expirianceBar = animValue as UIAnimtedBar;
		}

		protected override void Start ()
		{
			base.Start ();
		}

		public int Expiriance
		{
			get{return _expirianceBar.Value;}
			set{_expirianceBar.Value = value;}
		}

		public int MinExpiriance
		{
			get{return _expirianceBar.Min;}
			set{_expirianceBar.Min = value;}
		}

		public int MaxExpiriance
		{
			get{return _expirianceBar.Max;}
			set{_expirianceBar.Max = value;}
		}

		public int Level
		{
			get{return _level;}
			// In the shown code levelTxt changes only here, so it keeps its scene text until Level
			// is first set.
			set{_level = value; levelTxt.text = _level.ToString();}
		}
	}
}
