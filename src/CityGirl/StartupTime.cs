using System;
using UnityEngine;

namespace TabTale.CityGirl
{
    /// <summary>
    /// Time of the current play session: from app start, or from the last relogin
    /// (ModelSyncReloginStartCommand resets it). The game loaded event reports it.
    /// </summary>
    public static class StartupTime
    {
        private static float _sessionStart;

        public static TimeSpan TimeSinceStartSession
        {
            get { return TimeSpan.FromSeconds(Time.realtimeSinceStartup - _sessionStart); }
        }

        public static void ResetSessionTime()
        {
            _sessionStart = Time.realtimeSinceStartup;
        }
    }
}
