// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): an ad service, not rebuilt. It prints
// what a phone would show or load; an ad loads at once and a loaded interstitial is used up when shown.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdSize { SmartBanner }

    public enum AdPosition { Top }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.position = position; }

        public void LoadAd(AdRequest request) => Show();

        public void Show() => Console.WriteLine("[ad] AdMob banner shows at the " + position);

        public void Hide() => Console.WriteLine("[ad] AdMob banner hides");

        public void Destroy() => Console.WriteLine("[ad] AdMob banner is destroyed");
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Console.WriteLine("[ad] AdMob interstitial loads");
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Console.WriteLine("[ad] AdMob interstitial shows");
        }

        public void Destroy() => Console.WriteLine("[ad] AdMob interstitial is destroyed");
    }
}
