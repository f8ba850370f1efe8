// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api and .Common). No ad network is reached:
// initialize marks the asked ad types loaded, and show plays each kind's callbacks as a watched ad
// would (a rewarded video a test asks to skip is closed before its end). A banner of any placement
// counts as the banner.
using System;

namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener
    {
        void onBannerLoaded(bool precache);
        void onBannerFailedToLoad();
        void onBannerShown();
        void onBannerClicked();
        void onBannerExpired();
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
        void onInterstitialExpired();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool isPrecache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoExpired();
    }
}

namespace AppodealAds.Unity.Api
{
    using AppodealAds.Unity.Common;

    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER = 2;
        public const int BANNER_BOTTOM = 4;
        public const int BANNER_VIEW = 8;
        public const int REWARDED_VIDEO = 16;
        const int AnyBanner = BANNER | BANNER_BOTTOM | BANNER_VIEW;

        static int loaded;
        static IBannerAdListener bannerListener;
        static IInterstitialAdListener interstitialListener;
        static IRewardedVideoAdListener rewardedListener;

        /// <summary>Set by a test's own call: the next rewarded video is closed before its end.</summary>
        internal static bool SkipRewardedVideo;

        /// <summary>Whether a banner is on the screen now.</summary>
        public static bool BannerShown { get; private set; }

        static int Kinds(int adTypes) => (adTypes & AnyBanner) != 0 ? adTypes | AnyBanner : adTypes;

        /// <summary>
        /// appKey is ignored and the asked ads count as loaded at once, whereas the real SDK
        /// fetches ads over the network and reports them later.
        /// </summary>
        public static void initialize(string appKey, int adTypes)
        {
            loaded |= Kinds(adTypes);
            Console.Out.WriteLine("Appodeal: initialized, ads loaded");
        }

        public static void setBannerCallbacks(IBannerAdListener listener)
        {
            bannerListener = listener;
            if (isLoaded(BANNER)) listener.onBannerLoaded(false);
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
            if (isLoaded(INTERSTITIAL)) listener.onInterstitialLoaded(false);
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedListener = listener;
            if (isLoaded(REWARDED_VIDEO)) listener.onRewardedVideoLoaded(false);
        }

        public static bool isLoaded(int adTypes) => (loaded & Kinds(adTypes)) != 0;

        /// <summary>
        /// Every callback here runs before show returns, whereas in the real SDK they follow the
        /// ad's actual display and closing.
        /// </summary>
        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes)) return false;
            if ((adTypes & REWARDED_VIDEO) != 0 && SkipRewardedVideo)
            {
                SkipRewardedVideo = false;
                Console.Out.WriteLine("Appodeal: rewarded video closed before its end");
                rewardedListener?.onRewardedVideoShown();
                rewardedListener?.onRewardedVideoClosed(false);
            }
            else if ((adTypes & REWARDED_VIDEO) != 0)
            {
                Console.Out.WriteLine("Appodeal: rewarded video shown and watched to the end");
                rewardedListener?.onRewardedVideoShown();
                rewardedListener?.onRewardedVideoFinished(1, "reward");
                rewardedListener?.onRewardedVideoClosed(true);
            }
            else if ((adTypes & INTERSTITIAL) != 0)
            {
                Console.Out.WriteLine("Appodeal: interstitial shown");
                interstitialListener?.onInterstitialShown();
                interstitialListener?.onInterstitialClosed();
            }
            else
            {
                Console.Out.WriteLine("Appodeal: banner shown");
                BannerShown = true;
                bannerListener?.onBannerShown();
            }
            return true;
        }

        public static void hide(int adTypes)
        {
            if ((Kinds(adTypes) & AnyBanner) == 0 || !BannerShown) return;
            BannerShown = false;
            Console.Out.WriteLine("Appodeal: banner hidden");
        }
    }
}
