/*
 * Decides when to show the rate-us panel. Each satisfaction point adds to a counter kept in
 * PlayerPrefs. Once the counter reaches the configured threshold and enough minutes have passed
 * since the last try, the counter is reset, the try time and trigger reason are saved, and the
 * panel opens. The reset command clears the opt-out, the counter and the last try date.
 */
namespace TabTale.CityGirl
{
    using strange.extensions.command.impl;
    using UnityEngine;
    using PlayerPrefs = TabTale.PlayerPrefs;
    using System;

    public class RateUs
    {
        public const string RequiredPoints = "RateUsRequiredPoints";
        public const string TimeDelta = "RateUsTimeDelta";
        public const string Enabled = "RateUsEnabled";
        public const string NeverShow = "RateUsNeverShow";
        public const string Points = "RateUsPoints";
        public const string LastTryDate = "RateUsPointsLastTryDate";
    }

    public class RateUsSatisfactionPointCommand : Command
    {
        private int _requiredPoints;
        private DateTime _lastTime;

        [Inject]
        public GeneralParameterConfigModel generalParameterConfigModel { get; set; }

        [Inject]
        public ServerTimeService serverTime { get; set; }

        [Inject]
        public IModalityManager modalityManager { get; set; }

        [Inject]
        public string triggerReason { get; set; }

        [Inject]
        public bool _isLargePoint { get; set; }

        public override void Execute()
        {
            Debug.Log("RateUsSatisfactionPointCommand Execute");
            // Stops before counting if the player opted out or the config disables the feature; it
            // is enabled by default.
            if (PlayerPrefs.GetValue(RateUs.NeverShow, false)
                || !generalParameterConfigModel.GetBool(RateUs.Enabled, true))
            {
                return;
            }

            _requiredPoints = generalParameterConfigModel.GetInt(RateUs.RequiredPoints, 10);

            var targetString = PlayerPrefs.GetValue(RateUs.LastTryDate, string.Empty);
            if (targetString != string.Empty)
            {
                _lastTime = ServerTimeService.ToLocal(targetString);
            }
            else
            {
                // if no previous value found, make up something in the past... like yesterday
                _lastTime = serverTime.GetLocalTime().AddDays(-1);
                // Saving this backdated time means a first check sees about 1440 minutes elapsed.
                PlayerPrefs.SetValue(RateUs.LastTryDate, serverTime.ToServerString(_lastTime));
            }

            // check point
            var point = PlayerPrefs.GetValue(RateUs.Points, 0);
            // A large point adds the whole threshold, so with the default of 10 a counter at 0
            // reaches it at once. A normal point adds 1, so ten are needed.
            point = point + (_isLargePoint ? _requiredPoints : 1);
            PlayerPrefs.SetValue(RateUs.Points, point);
            if (point < _requiredPoints)
            {
                return;
            }

            double timeDelta = serverTime.GetLocalTime().Subtract(_lastTime).TotalMinutes;
            // TimeDelta is in minutes and defaults to 0. If too little time has passed, the
            // counter stays at or above the threshold, so each later point repeats this time
            // check.
            if (timeDelta >= generalParameterConfigModel.GetInt(RateUs.TimeDelta, 0))
            {
                // The counter and the try date are reset together, so the next showing needs a new
                // round of points and time.
                PlayerPrefs.SetValue(RateUs.Points, 0);
                PlayerPrefs.SetValue(RateUs.LastTryDate, serverTime.ToServerString(serverTime.GetLocalTime()));
                PlayerPrefs.SetValue("RateUsTrigger", triggerReason);
                string modalPath = "RateUs/RateUsPanel";
                modalityManager.Add(new AppModalHandle(modalPath), false);
            }
        }
    }

    public class RateUsSatisfactionPointSignal : strange.extensions.signal.impl.Signal<string, bool>{}

    public class ResetRateUsCommand : Command
    {
        public override void Execute()
        {
            PlayerPrefs.SetValue(RateUs.NeverShow, false);
            PlayerPrefs.SetValue(RateUs.Points, 0);
            // With an empty date, the next point takes the backdated branch of the satisfaction
            // command.
            PlayerPrefs.SetValue(RateUs.LastTryDate, string.Empty);
        }
    }

    public class ResetRateUsSignal : strange.extensions.signal.impl.Signal{}
}
