/*
 * Tracks whether the game has started and which scene is current. Both values change only through
 * StartGame and StartScene, and nothing here resets GameStarted to false.
 */
using UnityEngine;

namespace TabTale {

	public class GameStateModel
	{
		private bool _gameStarted;
		public bool GameStarted {
			get { return _gameStarted; }
		}

        public void StartGame()
        {
            _gameStarted = true;
        }

        /// <summary>
        /// Stays empty until StartScene is first called.
        /// </summary>
        private string _currentSceneName = string.Empty;
        public string CurrentSceneName {
            get {
                return _currentSceneName;
            }
        }

		public void StartScene(string sceneName)
		{
			_currentSceneName = sceneName;
		}

	}
}
