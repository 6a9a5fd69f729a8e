// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms, GameCenterPlatform): a local platform without network; sign-in answers as a local user whose id comes from SOCIAL_USER_ID.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public class LocalUser : ILocalUser
    {
        public const string DefaultId = "local-player";

        public string id { get; private set; }
        public bool authenticated { get; private set; }

        // Signs in at once; the id is read from the environment at that moment.
        public void Authenticate(Action<bool> callback)
        {
            id = Setting("SOCIAL_USER_ID", DefaultId);
            authenticated = true;
            if (callback != null) callback(true);
        }

        private static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }
    }

    // Scores and achievements are accepted for a signed-in user and kept nowhere; the UIs show nothing.
    public class LocalSocialPlatform : ISocialPlatform
    {
        private readonly LocalUser _localUser = new LocalUser();

        public ILocalUser localUser { get { return _localUser; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(_localUser.authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null) callback(_localUser.authenticated);
        }

        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        /// <summary>
        /// Reports success at once and resets nothing. On iOS, Unity asks Game Center to reset the
        /// player's achievements and reports that request's result.
        /// </summary>
        public static void ResetAllAchievements(Action<bool> callback)
        {
            if (callback != null) callback(true);
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private static ISocialPlatform _active;

        public static ISocialPlatform Active
        {
            get { return _active ?? (_active = new LocalSocialPlatform()); }
            set { _active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}
