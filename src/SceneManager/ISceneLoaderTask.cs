/*
 * Scene loading task with progress, a scene name and a coroutine sequence.
 */
using System;
using System.Collections;

namespace TabTale.SceneManager {
  public interface ISceneLoaderTask : IProgress, ITask {
    string SceneName { get; }
    Func<IEnumerator> Sequence { get; }
	}
}
