/*
 * Drives the menu screens through the test host and checks what they show and what they save:
 * leaderboard registration and ranking, settings volumes and reset, one-time social and rating
 * rewards, the pressed-button text offset and the in-app shop. Each test starts from Returning,
 * acts with host.Click, host.Escape and host.Wait, then reads scene objects by hierarchy path,
 * animation clip names, the log and PlayerPrefs. Launch is called again later in a test, sometimes
 * with a callback that edits prefs or data first, so that later checks see what the earlier part
 * saved.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Path of the reward panel's text, which reads "You got: N" after each payout.
    /// </summary>
    const string Reward = "UI/Panels/Reward/Window/Background/Reward";
    /// <summary>
    /// Prefix for leaderboard menu paths; the trailing slash lets child names be appended directly.
    /// </summary>
    const string Board_ = "UI/Menu/Leaderboards Menu/Window/";

    [Fact]
    public void LeaderboardRegistersListsAndRanksThePlayer()
    {
        Returning();
        host.Wait(0.1f);
        int id = PlayerPrefs.GetInt("PlayerID");
        Assert.True(id > 0);
        // The board answers with pipe-separated fields that start with the id; a fresh player is
        // expected with 0 in the next two fields and the name Ann.
        Assert.StartsWith(id + "|0|0|Ann|", Board(PublicCode + "/pipe-get/" + id));
        Assert.Equal("Ann", Text(Board_ + "Player Score/Username"));

        // Posts a score of 100000 straight to the board, so the relaunch below finds the player in
        // first place.
        Board(PrivateCode + "/add/" + id + "/100000/0/Ann");
        Launch();
        host.Wait(0.1f);
        var rows = Find(Board_ + "Score Scroll Rect/List/Content").transform;
        // Each list row holds place, name and score as its first three children, and row 0 must be
        // the top entry.
        Assert.Equal("1.", rows.GetChild(0).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("Ann", rows.GetChild(0).GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("100000", rows.GetChild(0).GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("1.", Text(Board_ + "Player Score/Place"));
        Assert.False(Find(Board_ + "Score Scroll Rect/Loading").activeSelf);
        // Reaching first place sets all three rank achievements at once.
        Assert.Equal(1, PlayerPrefs.GetInt("Best Of The Best!"));
        Assert.Equal(1, PlayerPrefs.GetInt("One Of The Best!"));
        Assert.Equal(1, PlayerPrefs.GetInt("Out Of Noob League!"));

        // The board does not know this id, so loading still finishes but the player's own row is
        // hidden.
        Launch(() => PlayerPrefs.SetInt("PlayerID", 999999));
        host.Wait(0.1f);
        Assert.False(Find(Board_ + "Score Scroll Rect/Loading").activeSelf);
        Assert.False(Find(Board_ + "Player Score/Username").activeSelf);

        // With no id yet and a board name that does not exist, registration fails and the id stays
        // at -1.
        Launch(() =>
        {
            PlayerPrefs.SetInt("PlayerID", -1);
            ((Data)Resources.Load("Data/Data")).leaderboards.publicCode = "no-such-board";
        });
        host.Wait(0.1f);
        Assert.Equal(-1, PlayerPrefs.GetInt("PlayerID"));

        // In offline mode the loading indicator stays up, and opening the leaderboard shows the
        // no-internet panel instead of animating the menu.
        System.Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
        Launch();
        Assert.True(Find(Board_ + "Score Scroll Rect/Loading").activeSelf);
        host.Click("UI/Menu/Leaderboards Menu", "OpenMenu");
        Assert.Equal("MenuGrow", Clip("UI/Panels/No Internet"));
        Assert.Null(Clip("UI/Menu/Leaderboards Menu"));
    }

    [Fact]
    public void SettingsSaveAndApplyVolumesVibrateOnCrashAndReset()
    {
        Returning();
        // The third argument is the slider value passed to the handler, and each audio source
        // takes it at once.
        host.Click("UI/Menu/Settings Menu", "ChangeMusicVolume", "0.3");
        host.Click("UI/Menu/Settings Menu", "ChangeSoundVolume", "0.5");
        Assert.Equal(0.3f, Find("General/Music").GetComponent<AudioSource>().volume);
        Assert.Equal(0.5f, Find("General/Sounds").GetComponent<AudioSource>().volume);

        // After a restart the slider shows the saved music volume, and the sound source is set
        // from its saved value.
        Launch(() => PlayerPrefs.SetInt("Vibration", 1));
        Assert.Equal(0.3f, Find("UI/Menu/Settings Menu/Window/Music").GetComponent<Slider>().value);
        Assert.Equal(0.5f, Find("General/Sounds").GetComponent<AudioSource>().volume);
        QuietRoad();
        StartRun();
        // With vibration on, a crash in the player's lane logs a vibrate call within a second.
        Send<Traffic>(1);
        host.Wait(1);
        Assert.Contains("Vibrate", log.ToString());

        // Reset clears the saved preferences, so the username and the music volume read back as
        // defaults.
        host.Click("UI/Menu/Settings Menu", "ResetGame");
        Assert.Equal("", PlayerPrefs.GetString("Username"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume"));
    }

    [Fact]
    public void SocialLinkOpensAndPaysItsRewardOnce()
    {
        Returning();
        // An unclaimed social reward shows a growing mark with a 25-coin badge.
        Assert.Equal("MarkGrow", Clip("UI/Menu/Social/Facebook/Mark"));
        Assert.Equal("25", Text("UI/Menu/Social/Facebook/Mark/Badge/Amount"));
        // Opening the link logs the URL, offers the 25 coins and shrinks the mark, but the coins
        // arrive only after GetReward.
        host.Click("UI/Menu/Social", "OpenFacebook");
        Assert.Contains("Open URL: https://www.facebook.com/example", log.ToString());
        Assert.Equal("You got: 25", Text(Reward));
        Assert.Equal("MarkShrink", Clip("UI/Menu/Social/Facebook/Mark"));
        host.Click("UI/Panels/Reward", "GetReward");
        host.Click("UI/Panels/Reward", "CloseMenu");
        Assert.Equal(25, Wallet.GetCoins());

        // After a relaunch the first link is already paid, so it shows no mark animation and no
        // reward panel; the second link still pays and records its flag.
        Launch();
        Assert.Null(Clip("UI/Menu/Social/Facebook/Mark"));
        host.Click("UI/Menu/Social", "OpenFacebook");
        Assert.Null(Clip("UI/Panels/Reward"));
        host.Click("UI/Menu/Social", "OpenTwitter");
        Assert.Equal("MenuGrow", Clip("UI/Panels/Reward"));
        Assert.Equal(1, PlayerPrefs.GetInt("TwitterReward"));
    }

    [Fact]
    public void PressedButtonTextShiftsWhileHeldAndInside()
    {
        Returning();
        const string text = "UI/Menu/Main Menu/Play-Buy/Play/Text";
        // Down shifts the text by (+2, -4); Exit restores it, Enter while the button is still held
        // presses it again, and Enter after Up leaves it at rest.
        var start = Find(text).transform.localPosition;
        var pressed = new Vector3(start.x + 2, start.y - 4, start.z);
        host.Click(text, "Down");
        Assert.Equal(pressed, Find(text).transform.localPosition);
        host.Click(text, "Exit");
        Assert.Equal(start, Find(text).transform.localPosition);
        host.Click(text, "Enter");
        Assert.Equal(pressed, Find(text).transform.localPosition);
        host.Click(text, "Up");
        host.Click(text, "Enter");
        Assert.Equal(start, Find(text).transform.localPosition);
    }

    [Fact]
    public void BackInTheMenuAsksForARatingThenOffersExit()
    {
        Returning();
        // Back in the menu opens the rating panel first, with a 50-coin badge.
        host.Escape();
        Assert.Equal("MenuGrow", Clip("UI/Panels/Exit/Rate Menu"));
        Assert.Equal("50", Text("UI/Panels/Exit/Rate Menu/Window/Background/Rate/Mark/Badge/Amount"));
        // Pressing star 2 fills the stars up to it while star 3 stays empty; the short wait lets
        // the sprites update.
        host.Click("UI/Panels/Exit/Rate Menu/Window/Background/Stars/Star 2", "Pressed");
        host.Wait(0.02f);
        Assert.Equal("Star Filled", Find("UI/Panels/Exit/Rate Menu/Window/Background/Stars/Star 2").GetComponent<Image>().sprite.name);
        Assert.Equal("Star", Find("UI/Panels/Exit/Rate Menu/Window/Background/Stars/Star 3").GetComponent<Image>().sprite.name);
        // A two-star rating moves on to the exit panel without opening the store page.
        host.Click("UI/Panels/Exit", "RateGame");
        Assert.Equal("MenuGrow", Clip("UI/Panels/Exit/Exit Menu"));
        Assert.DoesNotContain("market://", log.ToString());

        // With the rating flag reset, a four-star rating opens the store page, pays 50, closes the
        // rating panel and sets the flag, so the next Back goes straight to the exit panel.
        Launch(() => PlayerPrefs.SetInt("RateGame", 0));
        host.Escape();
        host.Click("UI/Panels/Exit/Rate Menu/Window/Background/Stars/Star 4", "Pressed");
        host.Click("UI/Panels/Exit", "RateGame");
        Assert.Contains("Open URL: market://details?id=com.example.lanerunner", log.ToString());
        Assert.Equal("You got: 50", Text(Reward));
        Assert.Equal("MenuShrink", Clip("UI/Panels/Exit/Rate Menu"));
        Assert.Equal(1, PlayerPrefs.GetInt("RateGame"));
        host.Escape();
        Assert.Equal("MenuGrow", Clip("UI/Panels/Exit/Exit Menu"));
    }

    [Fact]
    public void ShopShowsPricesAnswersUnpaidAndPaidPurchasesPay()
    {
        Returning();
        Assert.Equal("$0.99", Text("UI/Menu/Shop/Window/Products/100 Coins/Buy Button/Price"));
        Assert.Equal("$2.99", Text("UI/Menu/Shop/Window/Products/Remove Ads/Buy Button/Price"));
        // By default the test store declines payment: the failure is logged and no reward panel
        // opens. Restore is unsupported on Android and shows its own panel.
        host.Click("UI/Menu/Shop", "Buy100Coins");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'coins100', PurchaseFailureReason: PaymentDeclined", log.ToString());
        Assert.Null(Clip("UI/Panels/Reward"));
        host.Click("UI/Menu/Shop", "RestoreAllPurchases");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", log.ToString());
        Assert.Equal("MenuGrow", Clip("UI/Panels/Not Supported"));

        // The flag is static, so the finally block resets it even if an assertion throws, and
        // other tests keep getting declined purchases.
        StoreController.ApprovePurchases = true;
        try
        {
            // Each approved pack shows its own amount. One GetReward after all four leaves 800
            // coins, the last pack's amount, not the 1500 total.
            foreach (var (method, coins) in new[] { ("Buy100Coins", 100), ("Buy200Coins", 200), ("Buy400Coins", 400), ("Buy800Coins", 800) })
            {
                host.Click("UI/Menu/Shop", method);
                Assert.Equal("You got: " + coins, Text(Reward));
            }
            host.Click("UI/Panels/Reward", "GetReward");
            Assert.Equal(800, Wallet.GetCoins());
            host.Click("UI/Menu/Shop", "BuyRemoveAds");
        }
        finally { StoreController.ApprovePurchases = false; }
        // Removing ads shows its own message, sets the removeads flag, swaps the buy button for
        // Sold and hides the banner.
        Assert.Equal("You have removed Ads!", Text(Reward));
        Assert.Equal(1, PlayerPrefs.GetInt("removeads"));
        Assert.True(Find("UI/Menu/Shop/Window/Products/Remove Ads/Sold").activeSelf);
        Assert.False(Find("UI/Menu/Shop/Window/Products/Remove Ads/Buy Button").activeSelf);
        Assert.False(AppodealAds.Unity.Api.Appodeal.BannerShown);
    }
}
