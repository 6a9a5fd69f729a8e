using System;
using UnityEngine.SocialPlatforms;
#pragma warning disable 618

namespace TabTale.SocialServices
{
    public class UnitySocialProvider: MonoService, ISocialService
    {
        private int _loggerModule;
        public UnitySocialProvider()
        {
            
        }

        /// <summary>
        /// Handlers are combined onto _onAuthenticate, which starts as a no-op delegate and so is
        /// not null before the first subscription.
        /// </summary>
        public event System.Action<bool> onAuthenticateEvent
        {
            add
            {
                this._onAuthenticate += value;
            }
            remove
            {
                this._onAuthenticate -= value;
            }
        }

        public void RequestAuthenticate()
        {
        }

        /// <summary>
        /// Returns early when already signed in; otherwise starts sign-in and ignores the outcome.
        /// </summary>
        public void Authenticate()
        {
            if (UnityEngine.Social.localUser.authenticated)
            {
                return;
            }
            UnityEngine.Social.localUser.Authenticate((bool success) =>
            {
                return;
            }
            );
        }

        public void ReportProgress(string achievementID, double progress)
        {
        }

        public void SetPlayerScore(string leaderboardId, long score)
        {
            UnityEngine.Social.ReportScore(score, leaderboardId, new Action<bool>((bool b) => {return;}));
        }

        public bool IsAuthenticated
        {
            get
            {
                return UnityEngine.Social.localUser.authenticated;
            }
        }

        public string SocialId
        {
            get
            {
                return UnityEngine.Social.localUser.id;
            }
        }

        public void ResetAllAchievements()
        {
        }
        

        public void ShowLeaderboard()
        {
            UnityEngine.Social.ShowLeaderboardUI();
        }

        void Awake()
        {
            _loggerModule = Logger.RegisterModule("UnitySocialProvider");
        }

        public void ShowAchievements()
        {
            UnityEngine.Social.ShowAchievementsUI();
        }

        public void ShareImage(string text, string link, string imageFile)
        {
            Logger.LogWarning(_loggerModule, "sharing unavailable in the unity social services");
        }

        private System.Action<bool> _onAuthenticate = new System.Action<bool>((bool b) => {return;});
        private static System.Action<bool> _sharedAuthenticateHandler;
    }
}
