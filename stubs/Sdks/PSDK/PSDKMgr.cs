// Stands in for the publishing SDK (PSDK), for the services the game calls: rewarded ads (an ad
// is always ready; showing it announces it, plays it through at once and closes it as watched,
// rewarded), ad locations such as interstitials and "more apps" (always ready; showing one opens
// and closes it at once) and AppsFlyer attribution (a reported purchase is only logged). It keeps
// the locations shown and the count of rewarded ads played, for tests to see.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TabTale.Plugins.PSDK
{
    public interface IPsdkRewardedAds
    {
        bool IsAdReady();

        void ShowAd();
    }

    public interface IPsdkLocationManager
    {
        bool IsLocationReady(string location);

        void Show(string location);
    }

    public class PSDKMgr
    {
        static readonly PSDKMgr instance = new PSDKMgr();
        readonly RewardedAds rewardedAds = new RewardedAds();
        readonly AppsFlyer appsFlyer = new AppsFlyer();
        readonly LocationManager locationManager = new LocationManager();

        public static PSDKMgr Instance { get { return instance; } }

        /// <summary>The ad locations shown, in order.</summary>
        public readonly List<string> ShownLocations = new List<string>();

        /// <summary>How many rewarded ads were played.</summary>
        public int RewardedAdsShown { get; private set; }

        public IPsdkRewardedAds GetRewardedAdsService()
        {
            return rewardedAds;
        }

        public IPsdkLocationManager GetLocationManagerService()
        {
            return locationManager;
        }

        public IPsdkAppsFlyer GetAppsFlyerService()
        {
            return appsFlyer;
        }

        class LocationManager : IPsdkLocationManager
        {
            public bool IsLocationReady(string location)
            {
                return true;
            }

            public void Show(string location)
            {
                instance.ShownLocations.Add(location);
                Logger.Log("[PSDK] location shown and closed: " + location);
            }
        }

        class AppsFlyer : IPsdkAppsFlyer
        {
            public void ReportPurchase(string price, string currency)
            {
                Logger.Log(string.Format(CultureInfo.InvariantCulture, "[AppsFlyer] purchase {0} {1}", price, currency));
            }

            public IPsdkAppsFlyer GetImplementation()
            {
                return this;
            }

            public void psdkStartedEvent()
            {
            }
        }

        class RewardedAds : IPsdkRewardedAds
        {
            public bool IsAdReady()
            {
                return true;
            }

            public void ShowAd()
            {
                instance.RewardedAdsShown++;
                var events = PsdkSingleton<PsdkEventSystem>.Instance;
                events.RaiseRewardedAdWillShow();
                events.RaiseRewardedAdDidClosedWithResult(true);
            }
        }
    }

    /// <summary>Holds the one instance of T.</summary>
    public static class PsdkSingleton<T> where T : new()
    {
        static readonly T instance = new T();

        public static T Instance { get { return instance; } }
    }

    /// <summary>The SDK's events about its ads.</summary>
    public class PsdkEventSystem
    {
        public event Action onRewardedAdWillShowEvent;

        /// <summary>The ad closed; true when it was watched to the end and earns its reward.</summary>
        public event Action<bool> onRewardedAdDidClosedWithResultEvent;

        internal void RaiseRewardedAdWillShow()
        {
            var handler = onRewardedAdWillShowEvent;
            if (handler != null) handler();
        }

        internal void RaiseRewardedAdDidClosedWithResult(bool rewarded)
        {
            var handler = onRewardedAdDidClosedWithResultEvent;
            if (handler != null) handler(rewarded);
        }
    }
}
