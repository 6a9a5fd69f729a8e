// Stands in for the Google Play Games plugin (GooglePlayGames): activating it changes nothing,
// and sign-in goes through the engine stand-in's UnityEngine.Social, which signs in the local
// user that the settings name.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Activate()
        {
            return instance;
        }
    }
}
