/*
 * A button that hides itself when visits are unavailable and, when clicked, dispatches the visit
 * signal with an empty string.
 */
using strange.extensions.context.api;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	[RequireComponent(typeof(Button))]
	public class VisitRandomButtonView : GameView
	{
		[Inject] 
		public VisitSignal visitSignal { get; set; }
		
		[Inject]
		public VisitService visitService { get; set; }

		protected override void Start() 
		{
			// This is checked once at Start, so the button stays hidden even if visiting later
			// becomes possible.
			if (!visitService.CanVisit())
			{
				gameObject.SetActive(false);
				return;
			}
			GetComponent<Button>().onClick.AddListener(OnClick);
		}

		private void OnClick() 
		{
			visitSignal.Dispatch(string.Empty);
		}
	}
}
