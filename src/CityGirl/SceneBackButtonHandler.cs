/*
 * Registers with the back button service while listeners are active and decides what a back press
 * does. It opens the quit dialog during a tutorial, when no target scene name is set, or when no
 * active SwitchSceneBtn exists. Otherwise it switches to backButtonSceneName, which defaults to
 * "Map".
 */
using UnityEngine;
using TabTale;
using TabTale.SceneManager;

namespace TabTale.CityGirl
{
	public class SceneBackButtonHandler : GameView, IBackButtonListener
	{
		[Inject]
		public IBackButtonService backButtonService { get; set;}

		[Inject]
		public TutorialStateModel tutorialStateModel { get; set;}

		[Inject]
		public OpenQuitDialogSignal openQuitDialogSignal { get; set;}

		public string backButtonSceneName = "Map";

		private ISceneManager _sceneManager;

		protected override void AddListeners()
		{
			base.AddListeners();
			SubscribeToBackButtonEvent();
		}

		protected override void RemoveListeners()
		{
			UnSubscribeFromBackButtonEvent();
			base.RemoveListeners();
		}

		protected override void Start()
		{
			base.Start();
			_sceneManager = GameApplication.Instance.SceneManager;
		}

		public void SubscribeToBackButtonEvent()
		{
			backButtonService.AddListener(this);
		}

		public void UnSubscribeFromBackButtonEvent()
		{
			backButtonService.RemoveListener(this);
		}

		/// <summary>
		/// Every branch returns true, so the press is always reported as handled.
		/// </summary>
		public bool HandleBackButtonPress()
		{
			if(tutorialStateModel.IsTutorialActiveInCurrentScene || StringExtensions.IsNullOrEmpty(backButtonSceneName))
			{
				ShowQuitDialog();
				return true;
			}
			// An active switch-scene button in the scene allows leaving it; only the first one
			// found is checked.
			SwitchSceneBtn btn = UnityEngine.Object.FindObjectOfType<SwitchSceneBtn>();
			if(btn == null || !btn.gameObject.activeInHierarchy)
			{
				ShowQuitDialog();
			}
			else
			{
				_sceneManager.SwitchScene(backButtonSceneName);
			}
			return true;
		}

		private void ShowQuitDialog()
		{
			openQuitDialogSignal.Dispatch();
		}
	}
}
