/*
 * Checks the counting rules behind achievements, challenges, the wallet, lane matching, the saved
 * best score and the ad counters, mostly by calling Tools, Wallet, Score and the ad helpers
 * directly rather than through the menus. Completions are counted in the log: splitting on a
 * message gives one more piece than it has matches, so a length of 2 means the message appeared
 * exactly once.
 */
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void AchievementProgressAddsUpOnlyWithSaveScoreAndUnlocksOnce()
    {
        // Three increases of each and two hits on My First Boost!, then a relaunch and two more of
        // each. The saved counts come out as 3 and 5, and My First Boost! stays at 1 with one
        // completion logged.
        Returning();
        for (int i = 0; i < 3; i++)
        {
            Tools.AchievementIncrease("Bouncy Bouncy!");
            Tools.AchievementIncrease("Gotta Go Fast!");
        }
        Tools.AchievementIncrease("My First Boost!");
        Tools.AchievementIncrease("My First Boost!");
        Launch();
        for (int i = 0; i < 2; i++)
        {
            Tools.AchievementIncrease("Bouncy Bouncy!");
            Tools.AchievementIncrease("Gotta Go Fast!");
        }
        Assert.Equal(3, PlayerPrefs.GetInt("Bouncy Bouncy!"));
        Assert.Equal(5, PlayerPrefs.GetInt("Gotta Go Fast!"));
        Assert.Equal(1, PlayerPrefs.GetInt("My First Boost!"));
        Assert.Equal(2, log.ToString().Split("\"My First Boost!\" completed").Length);

        // 95 + 10 = 105 crosses the 100-coin goal of Getting Richer!, and the further 10 up to 115
        // must not log it again.
        Wallet.AddCoins(95, false);
        Wallet.AddCoins(10, false);
        Wallet.AddCoins(10, false);
        Assert.Equal(2, log.ToString().Split("\"Getting Richer!\" completed").Length);
    }

    [Fact]
    public void OnlyTheChosenChallengeCountsAndCompletesOnce()
    {
        Returning();
        // Challenge 6 counts only once challengeMode is on, and only for its own name.
        Tools.challengeNumber = 6;
        Tools.ChallengeIncrease("Late To Work!");
        Assert.Equal(0, Tools.challengeScore);
        Tools.challengeMode = true;
        Tools.ChallengeIncrease("Speeding Ticket!");
        Tools.ChallengeIncrease("Late To Work!");
        Assert.Equal(1, Tools.challengeScore);
        Assert.False(Tools.completed);
        // The third increase reaches the target, sets completed and saves the challenge once.
        Tools.ChallengeIncrease("Late To Work!");
        Tools.ChallengeIncrease("Late To Work!");
        Assert.True(Tools.completed);
        Assert.Equal(1, PlayerPrefs.GetInt("Late To Work!"));
        Assert.Equal(0, PlayerPrefs.GetInt("Speeding Ticket!"));
        Assert.Equal(2, log.ToString().Split("Challenge \"Late To Work!\" Completed").Length);

        Tools.challengeNumber = 7;
        Tools.challengeScore = 0;
        // Three calls with a second argument of 3 must complete challenge 7 once, not on every
        // later call.
        for (int i = 0; i < 3; i++) Tools.ChallengeIncrease("Speeding Ticket!", 3);
        Assert.Equal(2, log.ToString().Split("Challenge \"Speeding Ticket!\" Completed").Length);
    }

    [Fact]
    public void TooFewCoinsRemoveNothing()
    {
        // Removing more than the balance leaves it untouched; removing exactly the balance empties
        // it and updates the wallet label.
        Returning(() => PlayerPrefs.SetInt("Wallet", 10));
        Wallet.RemoveCoins(11);
        Assert.Equal(10, Wallet.GetCoins());
        Wallet.RemoveCoins(10);
        Assert.Equal(0, PlayerPrefs.GetInt("Wallet"));
        Assert.Equal("0", Text("UI/Top/Wallet"));
    }

    [Fact]
    public void RoadObjectsInAnotherLaneLeaveTheCarAlone()
    {
        Returning();
        QuietRoad();
        StartRun();
        // The car stands in lane 1 but counts as in lane 0, as it does while it moves up.
        PlayerController.roadLane = 0;
        Send<Traffic>(1);
        Send<Trap>(1);
        Send<Coin>(1);
        Send<Boost>(1);
        host.Wait(1);
        Assert.False(PlayerController.stopPlayer);
        Assert.False(PlayerController.boost);
        Assert.Equal(0, Wallet.GetCoins());
    }

    [Fact]
    public void BestScoreIsSavedAtTheDeadMenuOutsideChallenges()
    {
        Returning();
        QuietRoad();
        // Set to 0 so that neither chance can come up when the run ends.
        Initialization.data.settings.continueChance = 0;
        Initialization.data.settings.bonusChance = 0;
        StartRun();
        Score.Increase();
        // The label shows the new best at once, but the pref is written only at the dead menu.
        Assert.Equal("TOP: 1", Text("UI/Top/Highscore"));
        Assert.Equal(0, PlayerPrefs.GetInt("Highscore"));

        Launch();
        QuietRoad();
        Initialization.data.settings.continueChance = 0;
        // In challenge 0 the dead menu shows the challenge target instead, and the best score is
        // not saved.
        Tools.challengeNumber = 0;
        host.Click("UI/Menu/Challenges Menu", "StartChallenge");
        StartRun();
        Score.Increase();
        Send<Traffic>(1);
        // 1.6 s covers the crash and the dead menu opening.
        host.Wait(1.6f);
        Assert.Equal("MenuGrow", Clip("UI/End/Dead Menu"));
        Assert.Equal("Reach: 10", Text("UI/End/Dead Menu/Window/Highscore"));
        Assert.Equal(0, PlayerPrefs.GetInt("Highscore"));
    }

    [Fact]
    public void AdCountersRunDownEachStartUnlessAdsAreRemoved()
    {
        Returning();
        // Each start counts the banner and interstitial delays down by one: 2 and 1 after this
        // start, then 1 and 0 after the next.
        Assert.True(AppodealAds.Unity.Api.Appodeal.BannerShown);
        Assert.Equal(2, PlayerPrefs.GetInt("bannerDelay"));
        Assert.Equal(1, PlayerPrefs.GetInt("interstitialsDelay"));
        Launch();
        Assert.Equal(1, PlayerPrefs.GetInt("bannerDelay"));
        Assert.Equal(0, PlayerPrefs.GetInt("interstitialsDelay"));

        // With ads removed the counters stay where they are, and a relaunch after the banner is
        // destroyed shows none.
        Launch(() => PlayerPrefs.SetInt("removeads", 1));
        Assert.Equal(1, PlayerPrefs.GetInt("bannerDelay"));
        Assert.Equal(0, PlayerPrefs.GetInt("interstitialsDelay"));
        AdMob.DestroyBanner();
        Launch();
        Assert.False(AppodealAds.Unity.Api.Appodeal.BannerShown);

        // Ads are allowed again but the banner is disabled in data, so there is still no banner.
        Launch(() =>
        {
            PlayerPrefs.SetInt("removeads", 0);
            ((Data)Resources.Load("Data/Data")).advertisements.adBanner = false;
        });
        Assert.False(AppodealAds.Unity.Api.Appodeal.BannerShown);
    }
}
