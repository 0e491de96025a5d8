// Stand-in for the Tapsell ad network's plug-in (TapsellSDK.Tapsell): the ad network is not rebuilt.
// Its answers come on a later frame, as a network's would. Settings (environment variables):
// GAME_AD_AVAILABLE (yes, the default: a request gets an ad; no: onNoAdAvailable) and GAME_AD_WATCHED
// (end, the default: the viewer watches to the end; early: closes it early, not completed).
// Offline (GAME_NETWORK=none), a request gets onNoNetwork.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TapsellSDK
{
    public static class Tapsell
    {
        static readonly Dictionary<string, string> ads = new Dictionary<string, string>();
        static Action<TapsellAdFinishedResult> rewardListener;
        static int lastAd;

        public static void initialize(string key) { EngineHost.Print("[tapsell] initialize " + key); }

        public static void setRewardListener(Action<TapsellAdFinishedResult> listener) { rewardListener = listener; }

        public static void requestAd(string zoneId, bool cached, Action<TapsellResult> onAdAvailable, Action<string> onNoAdAvailable,
            Action<TapsellError> onError, Action<string> onNoNetwork, Action<TapsellResult> onExpiring)
        {
            EngineHost.Print("[tapsell] request an ad for zone " + zoneId);
            EngineHost.Later(() =>
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    EngineHost.Print("[tapsell] no network");
                    onNoNetwork(zoneId);
                }
                else if (Environment.GetEnvironmentVariable("GAME_AD_AVAILABLE") == "no")
                {
                    EngineHost.Print("[tapsell] no ad for zone " + zoneId);
                    onNoAdAvailable(zoneId);
                }
                else
                {
                    var adId = "ad" + ++lastAd;
                    ads[adId] = zoneId;
                    EngineHost.Print("[tapsell] " + adId + " ready for zone " + zoneId);
                    onAdAvailable(new TapsellResult { adId = adId, zoneId = zoneId });
                }
            });
        }

        public static void showAd(string adId, TapsellShowOptions options)
        {
            string zoneId;
            if (adId == null || !ads.TryGetValue(adId, out zoneId))
            {
                EngineHost.Print("[tapsell] no ad " + adId + " to show");
                return;
            }
            ads.Remove(adId);
            bool completed = Environment.GetEnvironmentVariable("GAME_AD_WATCHED") != "early";
            EngineHost.Print("[tapsell] showing " + adId + (options.backDisabled ? " (back disabled)" : ""));
            EngineHost.Later(() =>
            {
                EngineHost.Print("[tapsell] " + adId + (completed ? " watched to the end" : " closed early"));
                rewardListener(new TapsellAdFinishedResult { adId = adId, zoneId = zoneId, completed = completed, rewarded = completed });
            });
        }

        internal static void Reset()
        {
            ads.Clear();
            rewardListener = null;
            lastAd = 0;
        }
    }
}
