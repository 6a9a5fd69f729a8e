/*
 * Phases are numbered 0 to 7 in the order listed here, and each has a display label and a
 * background activity level.
 */
namespace TabTale.SceneManager
{
    using Phase = GameApplication.SequencePhase;

    /// <summary>
    /// Holds the phase objects for the scene loading process. This is useful for example for debugging.
    /// </summary>
    public static class SceneLoadingPhases
    {
        public static readonly ISequencePhase WaitingForPendingLoads = new Phase(0, "Waiting for Pending Loads", BackgroundActivityLevel.Low);
        public static readonly ISequencePhase FetchingAssetBundle = new Phase(1, "Fetching Asset Bundle", BackgroundActivityLevel.Low);
        /// <summary>
        /// The label has a {0} placeholder, so it must be formatted with the scene before it is
        /// shown.
        /// </summary>
        public static readonly ISequencePhase BackgroundSceneLoading = new Phase(2, "Background loading of scene {0}", BackgroundActivityLevel.Low);
        public static readonly ISequencePhase HandlingRequiredAssets = new Phase(3, "Handling Required Assets", BackgroundActivityLevel.Low);
        /// <summary>
        /// Activation is the only phase marked Blocking. Every other phase uses Low.
        /// </summary>
        public static readonly ISequencePhase ActivatingScene = new Phase(4, "Activating Scene", BackgroundActivityLevel.Blocking);
        public static readonly ISequencePhase FadeOut = new Phase(5, "Fade Out", BackgroundActivityLevel.Low);
        public static readonly ISequencePhase HandleRemovals = new Phase(6, "Fade In", BackgroundActivityLevel.Low);
        public static readonly ISequencePhase FadeIn = new Phase(7, "Fade In", BackgroundActivityLevel.Low);
    }
}
