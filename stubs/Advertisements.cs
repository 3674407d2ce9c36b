// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): an ad service, not rebuilt. It prints
// what a phone would show; videos load at once and a video shown plays to its end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        public static bool isSupported => true;

        public static void Initialize(string gameId) => initialized = true;

        public static bool IsReady() => initialized;

        public static void Show() => Show(null, null);

        public static void Show(string zoneId, ShowOptions options)
        {
            Console.WriteLine("[ad] Unity Ads video plays to its end" + (zoneId == null ? "" : " (" + zoneId + ")"));
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
