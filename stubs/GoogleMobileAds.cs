// Stand-in for Google Mobile Ads (GoogleMobileAds.Api), an ad service: loading makes an ad loaded
// at once; showing prints that it was shown, and an interstitial is then used up.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        private readonly AdPosition position;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.position = position; }
        public void LoadAd(AdRequest request) { }
        public void Show() => Console.WriteLine("banner ad shown at the " + position);
    }

    public class InterstitialAd
    {
        private bool loaded;
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Console.WriteLine("interstitial ad loaded");
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Console.WriteLine("interstitial ad shown");
        }

        public void Destroy() => loaded = false;
    }
}
