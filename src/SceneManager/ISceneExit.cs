/*
 * Scene exit contract supplying a coroutine factory for the exit sequence.
 */
using System;
using System.Collections;

namespace TabTale.SceneManager
{

    
    public interface ISceneExit 
    {
		Func<IEnumerator> ExitSequence { get; }
    }
}
