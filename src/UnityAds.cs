/*
 * Shows an Appodeal rewarded video when online and sets AdMob.adIsShowing, which AdMob's close
 * callback clears; when offline it opens the no-connection panel instead.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class UnityAds : MonoBehaviour
{ 
    public static bool adIsFinished;
    public static void ShowRewardedAd()
    {
        if (Initialization.isConnected)
        {
            if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
            {
                AdMob.adIsShowing = true;
                Appodeal.show(Appodeal.REWARDED_VIDEO);
            }
        }
        else
        {
            NoInternetConnection.ShowPanel();
        }
    }
}
