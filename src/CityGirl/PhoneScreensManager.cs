/*
 * Keeps a stack of phone screens with exactly one shown at a time. Opening a screen either pushes
 * it or, if it is already on the stack, pops back to it. Going back pops the current screen and
 * reopens the one below. Back presses are passed to the active panel first.
 */
using System.Collections.Generic;
using TabTale;
using UnityEngine;

namespace TabTale.CityGirl
{

	public class PhoneScreensManager : MonoBehaviour
	{
		public GameObject[] screens;

		private GameObject _activeScreen;

		private Stack<GameObject> _screenStack = new Stack<GameObject>();

		public GameObject ActiveScreen { get { return _activeScreen;} }
		
		void Awake()
		{
			_screenStack.Clear();
		}

		void HideScreens()
		{
			for (int i = 0; i < screens.Length; i++) {
				screens[i].SetActive(false);
			}
		}

		public void OpenScreen(int screenIndex)
		{
			OpenScreen(screens[screenIndex]);
		}

		public GameObject GetScreen(int i)
		{
			return screens[i];
		}

		public void OpenScreen(GameObject screen)
		{
			// The first open with nothing active hides every screen, so only the opened one is
			// visible.
			if (_activeScreen == null)
				HideScreens();

			if (_screenStack.Contains(screen))
			{
				// Example: with stack A,B,C, opening B pops C, which leaves A,B with B on top.
				while (_screenStack.Peek() != screen)
				{
					_screenStack.Pop();
				}
			} 
			else
			{
				_screenStack.Push(screen);
			}
			DoOpenScreen(screen);
		}

		private void DoOpenScreen(GameObject screen)
		{
			if (_activeScreen != null) {
				_activeScreen.SetActive(false);
			}
			_activeScreen = screen;
			_activeScreen.SetActive(true);
			// The screen must carry an IPhonePanel, which is told to open each time the screen is
			// shown.
			_activeScreen.GetComponentOrInterface<IPhonePanel>().OpenPanel();
		}

		public bool GoToPrevScreen()
		{
			if (_screenStack == null || _screenStack.Count == 0)
			{
				return false;
			}
			_screenStack.Pop();
			if (_activeScreen != null)
			{
				_activeScreen.SetActive(false);
				_activeScreen = null;
			}
			// Popping the last screen leaves no screen active and returns false. For example, with
			// stack A,B, going back shows A and returns true.
			if (_screenStack.Count == 0)
			{
				return false;
			}
			DoOpenScreen(_screenStack.Peek());
			return true;
		}


		public void GoToPrevScreen2()
		{
			GoToPrevScreen();
		}

		public bool HandleBackButtonPressed()
		{
			if (_activeScreen == null) return false;
			
			var panel = _activeScreen.GetComponent<PhonePanelView>();

			if (panel == null)
			{
				return GoToPrevScreen();
			}

			// A panel whose back button exists but is inactive blocks going back.
			if ( panel.backButton != null && !panel.backButton.activeInHierarchy )
			{
				return false;
			}
			
			if ( panel.HandleBackButtonPress() )
			{
				return true;
			}
			return GoToPrevScreen();
		}
	}
}
