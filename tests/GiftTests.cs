/*
 * Tests the menu's gift timer, the reward panel and the daily gift. Each test changes PlayerPrefs
 * or the loaded Data asset inside the Launch or Returning callback, which runs before the host
 * starts. The gift timer is a float of seconds in PlayerPrefs, shown as hh:mm:ss. A daily gift is
 * offered once DailyGiftPreviousTime lies rewardTimeout hours back, and its reward follows
 * DailyGiftNumber. A further Launch in the same test restarts the game on the saved data, which is
 * how the tests check what is kept across starts.
 */
using System;
using UnityEngine;
using Xunit;

public class GiftTests : GameTest
{
    /// <summary>
    /// The text of the reward panel, which each payout fills with "You got: N".
    /// </summary>
    const string Reward = "UI/Panels/Reward/Window/Background/Reward";

    [Fact]
    public void GiftTimerCountsDownAndIsKeptAcrossStarts()
    {
        // 3726 s is 1 h 2 min 6 s. After the first frame the timer reads 01:02:05, and 2 s later
        // 01:02:03.
        Returning(() => PlayerPrefs.SetFloat("GiftTimer", 3726));
        Assert.Equal("01:02:05", Text("UI/Menu/Gifts Menu/Window/Timer"));
        host.Wait(2);
        Assert.Equal("01:02:03", Text("UI/Menu/Gifts Menu/Window/Timer"));
        Assert.False(Find("UI/Menu/Gifts Menu/Window/Get Reward").activeSelf);
        Assert.True(Find("UI/Menu/Gifts Menu/Window/Ad Reward").activeSelf);

        // No callback here: the new start reads the GiftTimer that the previous start saved.
        Launch();
        Assert.Equal(3722, PlayerPrefs.GetFloat("GiftTimer"));
        Assert.Equal("01:02:02", Text("UI/Menu/Gifts Menu/Window/Timer"));
    }

    [Fact]
    public void ReadyGiftPaysItsRewardAndDoubleViaAd()
    {
        // A timer of 1 s runs out within the 1.1 s wait, so the gift is ready: Get Reward and
        // Double Reward show and Ad Reward hides.
        Returning(() => PlayerPrefs.SetFloat("GiftTimer", 1));
        host.Wait(1.1f);
        Assert.True(Find("UI/Menu/Gifts Menu/Window/Get Reward").activeSelf);
        Assert.True(Find("UI/Menu/Gifts Menu/Window/Double Reward").activeSelf);
        Assert.False(Find("UI/Menu/Gifts Menu/Window/Ad Reward").activeSelf);
        Assert.Equal("MarkGrow", Clip("UI/Menu/Main Menu/Gifts/Mark"));

        // The ready gift pays 30 coins, and collecting it restarts the timer, saved as 3599.
        host.Click("UI/Menu/Gifts Menu", "Reward");
        Assert.Equal("You got: 30", Text(Reward));
        host.Click("UI/Panels/Reward", "GetReward");
        Assert.Equal(30, Wallet.GetCoins());
        Assert.Equal(3599, PlayerPrefs.GetFloat("GiftTimer"));
        Assert.False(Find("UI/Menu/Gifts Menu/Window/Get Reward").activeSelf);

        // Watching an ad pays another 30 while the timer keeps counting: 10 s of game time take
        // exactly 10 off the saved value.
        host.Click("UI/Menu/Gifts Menu", "AdReward");
        host.Wait(1.1f);
        Assert.Equal("You got: 30", Text(Reward));
        var left = PlayerPrefs.GetFloat("GiftTimer");
        host.Wait(10);
        Assert.Equal(left - 10, PlayerPrefs.GetFloat("GiftTimer"));
        host.Click("UI/Menu/Gifts Menu", "SetDoubleAdReward");
        host.Wait(1.1f);
        Assert.Equal("You got: 60", Text(Reward));
        Assert.Equal(3, PlayerPrefs.GetInt("Because You Are Special!"));

        AppodealAds.Unity.Api.Appodeal.SkipRewardedVideo = true;
        host.Click("UI/Menu/Gifts Menu", "AdReward");
        host.Wait(2);
        host.Click("UI/Panels/Daily Gift", "DoubleAdReward");
        host.Wait(1.1f);
        Assert.Equal("You got: 20", Text(Reward));
    }

    [Fact]
    public void DailyGiftFromTheSecondStartInTurnAfterTheTimeout()
    {
        // The FIRST_CheckDailyGift pref lets the daily gift open at launch. StartMenu.startGame
        // stays true while the panel is open and turns false once the reward is collected.
        Returning(() => PlayerPrefs.SetInt("FIRST_CheckDailyGift", 1));
        Assert.Equal("MenuGrow", Clip("UI/Panels/Daily Gift"));
        Assert.Equal("10", Text("UI/Panels/Daily Gift/Window/Reward"));
        Assert.True(StartMenu.startGame);
        host.Click("UI/Panels/Daily Gift", "Reward");
        Assert.Equal("You got: 10", Text(Reward));
        Assert.Contains("Notification 2 scheduled", log.ToString());
        Assert.Contains("Your daily gift is ready", log.ToString());
        host.Click("UI/Panels/Reward", "GetReward");
        Assert.Equal(10, Wallet.GetCoins());
        Assert.False(StartMenu.startGame);
        Assert.Equal(1, PlayerPrefs.GetInt("DailyGiftNumber"));

        // At 19.9 h and 20.1 h since the previous gift, the gift stays hidden and then shows. The
        // timeout in Data therefore lies between the two, and the second gift pays 20.
        Launch(() => PlayerPrefs.SetString("DailyGiftPreviousTime", DateTime.Now.AddHours(-19.9).ToString()));
        Assert.Null(Clip("UI/Panels/Daily Gift"));
        Assert.False(StartMenu.startGame);

        Launch(() => PlayerPrefs.SetString("DailyGiftPreviousTime", DateTime.Now.AddHours(-20.1).ToString()));
        Assert.Equal("20", Text("UI/Panels/Daily Gift/Window/Reward"));
        host.Click("UI/Panels/Daily Gift", "DoubleAdReward");
        host.Wait(1.1f);
        Assert.Equal("You got: 40", Text(Reward));
        Assert.Equal(2, PlayerPrefs.GetInt("DailyGiftNumber"));

        Launch(() =>
        {
            // The gift after number 7, a day later, pays 10 again and sets the number back to 1.
            PlayerPrefs.SetInt("DailyGiftNumber", 7);
            PlayerPrefs.SetString("DailyGiftPreviousTime", DateTime.Now.AddDays(-1).ToString());
        });
        Assert.Equal("10", Text("UI/Panels/Daily Gift/Window/Reward"));
        host.Click("UI/Panels/Daily Gift", "Reward");
        Assert.Equal(1, PlayerPrefs.GetInt("DailyGiftNumber"));

        Launch(() =>
        {
            ((Data)Resources.Load("Data/Data")).dailyGifts.rewardTimeout = 24;
            PlayerPrefs.SetString("DailyGiftPreviousTime", DateTime.Now.AddHours(-24.1).ToString());
        });
        Assert.Equal("20", Text("UI/Panels/Daily Gift/Window/Reward"));

        Launch(() =>
        {
            ((Data)Resources.Load("Data/Data")).dailyGifts.loopReward = false;
            PlayerPrefs.SetInt("DailyGiftNumber", 7);
        });
        Assert.Null(Clip("UI/Panels/Daily Gift"));
        Assert.True(Find("UI").GetComponent<Animation>().isPlaying);
    }
}
