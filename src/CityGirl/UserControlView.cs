/*
 * Shows or hides the UI root by setting its canvas group alpha to 1 or 0 whenever the toggle
 * signal fires. Alpha alone leaves raycast blocking and interactivity unchanged. The toggle signal
 * type is declared here too.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
	public class UIRoot : GameView
	{
		public CanvasGroup canvasGroup;
		public RectTransform RectTransform { get { return transform as RectTransform; } }

		[Inject]
		public ToggleUISignal toggleUISignal {get;set;}

		protected override void AddListeners()
		{
			base.AddListeners();
			toggleUISignal.AddListener(ToggleUI);
		}

		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			toggleUISignal.RemoveListener(ToggleUI);
		}

		void ToggleUI(bool show)
		{
			canvasGroup.alpha = show ? 1 : 0;
		}
	}

	public class ToggleUISignal : strange.extensions.signal.impl.Signal<bool>
	{  
	}
}
