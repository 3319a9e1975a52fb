/*
 * Sets up Google Mobile Ads banner and interstitial ads, and wraps Unity Ads rewarded video behind
 * static calls. Awake stores the component as Instance, copies the Android ad unit IDs into the
 * working fields, and starts an interstitial load. If banners are enabled, it then creates, loads
 * and shows a banner. The interstitial is shown only once loaded, and CheckInterstitialIsLoad
 * swaps an unloaded one for a new request. The rewarded-video methods use only the static
 * Advertisement API and a fixed placement name, so they need no instance.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using System;

/// <summary>
/// Attribute whose constructor takes a Type and keeps nothing from it; only its presence on a
/// member matters.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(Type type) { }
}


namespace Cuttlefish.Advertisements
{
    public class Ads : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake with no check, so the last Ads component to wake is the one reachable
        /// here.
        /// </summary>
        public static Ads Instance;

        //**** Google Ads
        public bool enableBannerAds_google = true;
        public bool enableInterstitial_google = true;

        public string adUnitIdBannerAndroid_google;
        public string adUnitIdInterAndroid_google;

        string adUnitIdBanner;
        string adUnitIdInter;

        public AdPosition adBannerPosition_google;

        private InterstitialAd interstitial;
        private AdRequest requestInter;

        void Awake()
        {
            Instance = this;                
            

            // Only the Android IDs are copied, so every banner and interstitial request uses them.
            adUnitIdBanner = adUnitIdBannerAndroid_google;
            adUnitIdInter = adUnitIdInterAndroid_google;            

            InterstitialRequest();
            if (enableBannerAds_google)
            {
                // The banner is held only in a local, so nothing here can hide or destroy it
                // later.
                BannerView bannerGoogle = new BannerView(adUnitIdBanner, AdSize.SmartBanner, adBannerPosition_google);
                AdRequest request = new AdRequest.Builder().Build();
                bannerGoogle.LoadAd(request);
                bannerGoogle.Show();
            }

        }
        public void Showinterstitial()
        {
            // Relies on Awake having created interstitial; the flag gates showing only, since
            // loading happens regardless.
            if (enableInterstitial_google && interstitial.IsLoaded())
            {
                interstitial.Show();
            }
        }
        /// <summary>
        /// Builds a fresh InterstitialAd, after destroying the old one, only when the current one is
        /// not loaded, so calling it repeatedly does not restart a load that has already succeeded.
        /// </summary>
        public void CheckInterstitialIsLoad()
        {
            if (!interstitial.IsLoaded())
            {
                interstitial.Destroy();
                InterstitialRequest();
            }

        }
        void InterstitialRequest()
        {
            interstitial = new InterstitialAd(adUnitIdInter);
            requestInter = new AdRequest.Builder().Build();
            interstitial.LoadAd(requestInter);

        }

        static string videoPlacement = "rewardedVideo";              

        public static bool IsVideoAdsReady() 
        {
            return Advertisement.IsReady(videoPlacement);
        }

         /// <summary>
         /// When the placement is not ready nothing is shown, so nothing in options is used for
         /// that call.
         /// </summary>
         public static void ShowRewardedVideoAds(ShowOptions options)
         {
		     if (Advertisement.IsReady(videoPlacement))
		     {
                 Advertisement.Show(videoPlacement, options);
		     }
         }
    }
}
