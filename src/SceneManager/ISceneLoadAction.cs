using System;
using System.Collections;

namespace TabTale.SceneManager {
	// A scene transition action designed for loading a scene
    public interface ISceneLoadAction {
		/// <summary>
		/// Action is a factory for the loading enumerator; Progress is a float read separately from
		/// it.
		/// </summary>
		Func<IEnumerator> Action { get; }

		float Progress { get; }

		string Name { get; }
	}
}
