using UnityEngine;
using System;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace TabTale
{
    public class SocialService : MonoService, ISocialService {
        public void RequestAuthenticate(){
            if (this.CanAutoConnect)
            {
                this.Authenticate();
            }

        }
        public bool CanAutoConnect
        {
            get
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    return true;
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    if (this.IsCanceled)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        private void Awake()
        {

#if !NO_GPGS
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
#endif
        }

        public void Authenticate()
        {
            Social.localUser.Authenticate(this.OnAuthenticate);
        }

        private void OnAuthenticate(bool resualt)
        {
            this.IsCanceled = !resualt;
            if (onAuthenticateEvent != null)
            {
                onAuthenticateEvent(resualt);
            }
        }



        public void ReportProgress(string achievementID, double progress)
        {
            Social.ReportProgress(achievementID, progress, (b) => { });
        }

        public void ResetAllAchievements()
        {
            GameCenterPlatform.ResetAllAchievements((b) => { });
        }

        public void SetPlayerScore(string leaderboardId, long score)
        {
            if (!this.IsAuthenticated)
            {
                return;
            }
            Social.ReportScore(score, leaderboardId, this.OnReportScore);
        }

        private void OnReportScore(bool success)
        {
        }

        public void ShowLeaderboard()
        {
            if (!this.IsAuthenticated)
            {
                onAuthenticateEvent += OnAuthenticateShowLeaderboard;
                this.Authenticate();
                return;
            }
            Social.ShowLeaderboardUI();
        }

        private void OnAuthenticateShowLeaderboard(bool success)
        {
            onAuthenticateEvent -= OnAuthenticateShowLeaderboard;
            if (success)
            {
                Social.ShowLeaderboardUI();
            }
        }


        public void ShowAchievements()
        {
            if (!this.IsAuthenticated)
            {
                onAuthenticateEvent += OnAuthenticateShowAchievements;
                this.Authenticate();
                return;
            }
            Social.ShowAchievementsUI();
        }
        private void OnAuthenticateShowAchievements(bool success)
        {
            onAuthenticateEvent -= OnAuthenticateShowAchievements;
            if (success)
            {
                Social.ShowAchievementsUI();
            }
        }

        public event Action<bool> onAuthenticateEvent;


        public void Disconnect()
        {
        }


        public bool IsAuthenticated
        {
            get
            {
                return Social.localUser.authenticated;
            }
        }


        public string SocialId
        {
            get
            {
                return Social.localUser.id;
            }
        }

        public bool IsCanceled
        {
            get
            {
                return PlayerPrefs.GetValue("SocialService_IsCanceled", false);
            }

            set
            {
                PlayerPrefs.SetValue("SocialService_IsCanceled", value);
            }
        }
    }
}
