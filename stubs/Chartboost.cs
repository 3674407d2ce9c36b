// Stand-in for the Chartboost plug-in (Prime31.Chartboost): an ad service, not rebuilt. It prints what a
// phone would show; an ad caches at once, a cached ad is used up when shown, and a rewarded video shown
// plays to its end.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class Chartboost
    {
        static readonly HashSet<string> cached = new HashSet<string>();

        public static event Action<int> didCompleteRewardedVideoEvent;

        public static void init(string appId, string appSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession) =>
            Console.WriteLine("[ad] Chartboost starts");

        public static void cacheInterstitial(string location) => cached.Add("interstitial " + location);

        public static bool hasCachedInterstitial(string location) => cached.Contains("interstitial " + location);

        public static void showInterstitial(string location) => Show("interstitial " + location);

        public static void cacheMoreApps(string location) => cached.Add("more apps " + location);

        public static bool hasCachedMoreApps(string location) => cached.Contains("more apps " + location);

        public static void showMoreApps(string location) => Show("more apps " + location);

        public static void cacheRewardedVideo(string location) => cached.Add("rewarded video " + location);

        public static bool hasCachedRewardedVideo(string location) => cached.Contains("rewarded video " + location);

        public static void showRewardedVideo(string location)
        {
            Show("rewarded video " + location);
            didCompleteRewardedVideoEvent?.Invoke(0);
        }

        static void Show(string ad)
        {
            cached.Remove(ad);
            Console.WriteLine("[ad] Chartboost " + ad + " shows");
        }
    }
}
