/*
 * A button that stays hidden until the "moreApps" location reports Loaded. At start it hides
 * itself and queries that location. Status signals for other locations are ignored, Failed and
 * Unknown hide the button again, and a click asks for the location to be shown.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale.Monetization;
using TabTale.CityGirl;

namespace TabTale
{
	public class MoreAppsButton : GameView
	{
		[Inject]
		public ShowLocationSignal showLocationSignal{get;set;}

		[Inject]
		public LocationStatusSignal locationStatusSignal{get;set;}	
		
		[Inject]
		public QueryLocationSignal queryLocationsignal {get;set;}

		[ReadOnly]
		public LocationStatus locationStatus = LocationStatus.Unknown;

		[ReadOnly]
		public float locationStatusTime = -1;
		
		protected override void AddListeners()
		{
			base.AddListeners();
			locationStatusSignal.AddListener(OnLocationStatus);
		}
		
		protected override void RemoveListeners()
		{
			locationStatusSignal.RemoveListener(OnLocationStatus);
			base.RemoveListeners();
		}
		
		private void OnLocationStatus (string location, LocationStatus status)
		{
			if (location != "moreApps")
				return;

			locationStatus = status;
			// The last status and its real time since startup are recorded in the public fields.
			locationStatusTime = Time.realtimeSinceStartup;
			// Any status other than the three listed leaves the visibility unchanged.
			switch (status)
			{
			case LocationStatus.Loaded:
				Active = true;
				break;
			case LocationStatus.Failed:
				Active = false;
				break;
			case LocationStatus.Unknown:
				Active = false;
				break;
			}
		}
		
		public void OnClick()
		{
			showLocationSignal.Dispatch("moreApps");
		}
		
		bool _active;
		
		bool Active
		{
			get
			{
				return _active;
			}
			set
			{
				_active = value;
				gameObject.SetActive(_active);
			}
		}
		
		protected override void Start()
		{
			base.Start();

			Active = false;
			queryLocationsignal.Dispatch("moreApps");
		}
	}
}
