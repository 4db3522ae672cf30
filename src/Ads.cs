/*
 * Shows a bottom banner ad and, on every size-th call, an interstitial ad through the Google
 * Mobile Ads plugin, keeping all state in static fields. showBanner creates and loads the banner
 * once and afterwards only shows it again. hideBanner hides it. showFullScreen counts calls in the
 * PlayerPrefs key "Ads"; when the count reaches size it builds and loads a new interstitial, and
 * HandleAdLoaded shows it once loaded.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class Ads {

    public static GoogleMobileAds.Api.BannerView bannerView;
    public static string adUnitId1="<AD_UNIT_ID_1>";
    public static string adUnitId2="<AD_UNIT_ID_2>";


    public static string android_ads1 = "<ANDROID_AD_UNIT_ID_1>";
    public static string android_ads2 = "<ANDROID_AD_UNIT_ID_2>";
    public static string ios_ads1 = "<IOS_AD_UNIT_ID_1>";
    public static string ios_ads2 = "<IOS_AD_UNIT_ID_2>";
    public static string wf_ads1 = "<WF_AD_UNIT_ID_1>";
    public static string wf_ads2 = "<WF_AD_UNIT_ID_2>";

    public static void showBanner()
    {

        // Both ids are overwritten with the Android ones on every call, so showFullScreen, which
        // reads adUnitId2, uses the Android id only after showBanner has run once.
        adUnitId1 = android_ads1;
        adUnitId2 = android_ads2;
        if (bannerView == null)
        {
            bannerView = new BannerView(adUnitId1, AdSize.SmartBanner, AdPosition.Bottom);
            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);

        }
        if (bannerView != null)
        {
            bannerView.Show();
        }
    }
    public static void hideBanner()
    {
        if (bannerView != null)
        {
            
            bannerView.Hide();
        }
    }

    private static  InterstitialAd interstitial;
    public static void showFullScreen(int size)
    {
        // Example with size 3: a missing key reads 0 and becomes 1, then 2, then 3, which reaches
        // size, so the counter resets to 0 and a new interstitial is requested.
        int i = PlayerPrefs.GetInt("Ads");
        i++;
        if (i >= size)
        {
            i = 0;
            if (interstitial != null)
            {
                interstitial.Destroy();
            }
            interstitial = new InterstitialAd(adUnitId2);
            AdRequest request = new AdRequest.Builder().Build();
            interstitial.LoadAd(request);
            interstitial.OnAdLoaded += HandleAdLoaded;
        }
        PlayerPrefs.SetInt("Ads", i);
        
    }
    public static void HandleAdLoaded(object sender, System.EventArgs args)
    {
        interstitial.Show();
    }
}
