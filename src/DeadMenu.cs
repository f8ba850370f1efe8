/*
 * Shows an interstitial ad, saves a new highscore and updates the leaderboards only outside
 * challenge mode, then plays the grow animation.
 */
using UnityEngine;

public class DeadMenu : MonoBehaviour
{
    public void OpenMenu()
    {
        AdMob.ShowInterstitialAd();

        if (!Tools.challengeMode && Score.newHighscore)
        {
            Highscore.SaveHighscore();
            LeaderboardsMenu.UpdateLeaderboards();
        }

        GetComponent<Animation>().Play("MenuGrow");
    }

    public void NotRestarted()
    {
        StartMenu.restarted = false;
    }
}
