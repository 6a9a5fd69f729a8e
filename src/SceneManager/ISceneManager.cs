using System;
using TabTale.AssetManagement;

namespace TabTale.SceneManager
{
    /// <summary>
    /// Switches the game between its scenes. A switch raises, in order: TransitionOutStarted and
    /// TransitionOutEnded (with the scene left), SceneLoadStarted, SceneLoaded, TransitionInStarted
    /// and TransitionInEnded (with the scene entered).
    /// </summary>
    public interface ISceneManager
    {
        /// <summary>
        /// The scene entered last (or being entered), by its game name, not its mapped name.
        /// </summary>
        string CurrentScene { get; }

        string PreviousScene { get; }

        /// <summary>
        /// Set by the scene's bridge once its fade-in has ended; cleared when the scene goes.
        /// </summary>
        bool IsCurrentSceneReady { get; set; }

        /// <summary>
        /// Leaves the current scene for the named one; a switch asked for during another waits
        /// for it to end.
        /// </summary>
        void SwitchScene(string sceneName);

        /// <summary>
        /// The name of the engine scene that is loaded for a game scene.
        /// </summary>
        string GetMappedScene(string sceneName);

        /// <summary>
        /// Brings the scene's bundle to the given availability ahead of a switch.
        /// </summary>
        void FetchScene(string sceneName, Availability availability);

        event Action<string> TransitionOutStarted;
        event Action<string> TransitionOutEnded;
        event Action<string> TransitionInStarted;
        event Action<string> TransitionInEnded;
        event Action<string> SceneLoadStarted;
        event Action<string> SceneLoaded;
    }
}
