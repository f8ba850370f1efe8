/*
 * Wraps the Appodeal ad SDK for the game. Awake initializes interstitial, banner and rewarded
 * video ads, registers this component for all three callback sets, and runs PlayerPrefs countdowns
 * that space banner display across launches. Static helpers let other code show or hide ads, gated
 * on Initialization.isConnected and the loaded Advertisements settings, so Initialization must
 * have loaded its data first. The static flags adIsShowing and adIsFinished carry rewarded-video
 * state from the show calls to the close callback.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System;
using UnityEngine;

public class AdMob : MonoBehaviour, IInterstitialAdListener, IBannerAdListener, IRewardedVideoAdListener
{ 
    public static bool adIsFinished;
    /// <summary>
    /// True from the moment a loaded rewarded video is shown through ShowRewardedVideoAd or
    /// UnityAds.ShowRewardedAd until onRewardedVideoClosed clears it.
    /// </summary>
    public static bool adIsShowing;
    /// <summary>
    /// Stays -1 until showBottomBanner records the Appodeal bottom-banner constant.
    /// </summary>
    public static int bannerType = -1;
    private string reward;
    string key = "YOUR_APPODEAL_APP_KEY";
    /// <summary>
    /// Set to the current UTC time each time ShowInterstitialAd actually shows an ad.
    /// </summary>
    public static DateTime timeLastInterstitial;
    public static void DestroyBanner()
    {
        // Only hides the banner through Appodeal; showBottomBanner can show it again later.
        Appodeal.hide(Appodeal.BANNER);
        Debug.Log("Ad banner was destroyed.");
    }

    public static void ShowInterstitialAd()
    {
        Debug.Log("need showInterstitial");
        // All three must hold: an interstitial is cached, interstitials are enabled in the Data
        // asset, and the device had a network at startup; otherwise the call does nothing.
        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL) && Initialization.data.advertisements.adInterstitials && Initialization.isConnected)
        {
            Debug.Log("showInterstitial");
            Appodeal.show(Appodeal.INTERSTITIAL);
            timeLastInterstitial = DateTime.UtcNow; // get current utc time of device
        }
    }

    public static void ShowRewardedVideoAd()
    {
        if (Initialization.isConnected)
        {
            Debug.Log("<b>(AdMob)</b> Ad Mob rewarded video ad is working! It will be shown on Android or Iphone device.");
            if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
            {
                // Set only when a video is loaded and really shown; onRewardedVideoClosed resets
                // it.
                adIsShowing = true;
                Appodeal.show(Appodeal.REWARDED_VIDEO);
            }
            Tools.DisplayLog("<b>(AdMob)</b> Ad Mob reward video is shown!");
            Debug.LogError("<b>(AdMob)</b> Error: Rewarded video will not work because AdMob is not installed.");
        }
        else
        {
            NoInternetConnection.ShowPanel();
        }
    }

    void Awake()
    {
        // The ad types are OR-ed into one mask, so a single initialize call enables all three.
        Appodeal.initialize(key, Appodeal.INTERSTITIAL | Appodeal.BANNER_VIEW | Appodeal.REWARDED_VIDEO);
        // This component implements all three listener interfaces, so the SDK reports banner,
        // interstitial and rewarded events to the methods below.
        Appodeal.setBannerCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);
        // Starts the timestamp 30 seconds in the past, as if an interstitial had been shown just
        // before launch.
        timeLastInterstitial = DateTime.UtcNow.AddSeconds(-30);
        // GetInt returns 0 for a missing key, so ads stay on until "removeads" holds a nonzero
        // value.
        if (Initialization.isConnected && PlayerPrefs.GetInt("removeads") == 0)
        {
            if (Initialization.data.advertisements.adBanner)
            {
                // bannerDelay is a launch countdown. At 0 the banner is shown and the counter is
                // reset from the Data asset, and the block below takes one off on every launch.
                // With 3 in the asset, launch one shows it and leaves 2, launch two leaves 1,
                // launch three leaves 0, and launch four shows it again. With 0 in the asset the
                // banner shows on every launch.
                if (PlayerPrefs.GetInt("bannerDelay") == 0)
                {
                    showBottomBanner();
                    PlayerPrefs.SetInt("bannerDelay", Initialization.data.advertisements.bannerDelay);
                }
            }
            if (Initialization.data.advertisements.adInterstitials)
            {
                // The interstitial counter follows the same reset-then-decrement cycle, but this
                // method shows no interstitial.
                if (PlayerPrefs.GetInt("interstitialsDelay") == 0)
                {
                    PlayerPrefs.SetInt("interstitialsDelay", Initialization.data.advertisements.interstitialsDelay);
                }
            }
            if (PlayerPrefs.GetInt("bannerDelay") > 0)
            {
                PlayerPrefs.SetInt("bannerDelay", PlayerPrefs.GetInt("bannerDelay") - 1);
            }
            if (PlayerPrefs.GetInt("interstitialsDelay") > 0)
            {
                PlayerPrefs.SetInt("interstitialsDelay", PlayerPrefs.GetInt("interstitialsDelay") - 1);
            }
        }
    }

    //So the Reward function can be with parameters...
    public void watchAd(string str)
    {
        reward = str;
            // Unlike ShowRewardedVideoAd, this path checks no connectivity and leaves adIsShowing
            // unchanged.
            if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
            {
                Appodeal.show(Appodeal.REWARDED_VIDEO);
            }
    }

    public static void showBottomBanner()
    {
        // bannerType is recorded even when no banner is loaded yet. In that case nothing shows
        // now, and onBannerLoaded calls this again once a banner arrives.
        bannerType = Appodeal.BANNER_BOTTOM;
        Debug.Log("need showBottomBanner");
        if (Appodeal.isLoaded(Appodeal.BANNER_BOTTOM))
        {
            Debug.Log("showBottomBanner");
            Appodeal.show(Appodeal.BANNER_BOTTOM);
        }
    }

    /// <summary>
    /// Shows the banner whenever one finishes loading while banners are on, so the bannerDelay counter
    /// in Awake does not hold it back.
    /// </summary>
    public void onBannerLoaded(bool precache)
    {
        print("banner loaded");
        if (Initialization.isConnected && PlayerPrefs.GetInt("removeads") == 0 && Initialization.data.advertisements.adBanner)
        {
            showBottomBanner();
        }
    }
    public void onBannerFailedToLoad() { print("banner failed"); }
    public void onBannerShown() { print("banner opened"); }
    public void onBannerClicked() { print("banner clicked"); }
    public void onBannerExpired() { print("banner expired"); }

    public void onInterstitialLoaded(bool isPrecache) { print("Appodeal. Interstitial loaded"); }
    public void onInterstitialFailedToLoad() { print("Appodeal. Interstitial failed"); }
    public void onInterstitialShown() { print("Appodeal. Interstitial opened"); }
    public void onInterstitialClosed() { print("Appodeal. Interstitial closed"); }
    public void onInterstitialClicked() { print("Appodeal. Interstitial clicked"); }
    public void onInterstitialExpired() { print("Appodeal. Interstitial expired"); }
    public void onRewardedVideoLoaded(bool isPrecache) { print("Appodeal. Video loaded"); }
    public void onRewardedVideoFailedToLoad() { print("Appodeal. Video failed"); }
    public void onRewardedVideoShown() { print("Appodeal. Video shown"); }
    public void onRewardedVideoClosed(bool finished)
    {
        print("Appodeal. Video closed");
        adIsShowing = false;
        // A video closed before the end leaves adIsFinished as it was. Only a finished view sets
        // it, and this class never resets it.
        if (finished)
        {
            adIsFinished = true;
        }

    }
    public void onRewardedVideoFinished(double amount, string name)
    {
        // Only logs the amount and name the SDK reports; no reward is granted here.
        print("Appodeal. Reward: " + amount + " " + name);
    }
    public void onRewardedVideoExpired() { print("Appodeal. Video expired"); }
}
