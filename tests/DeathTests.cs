/*
 * Tests what happens when a run ends, driving the game through GameTest's host: the continue
 * offer, the end screen with its leaderboard entry, the ad-doubled bonus, the back-key pause, and
 * restart, home and exit. Most tests launch a returning player, quiet the road and start a run. A
 * run ends when a traffic car is sent down the player's lane. Time moves only through host.Wait,
 * so each wait must be long enough for the animation or effect that is asserted next. Results are
 * read from UI text, the last animation clip, PlayerPrefs and the local leaderboard server.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DeathTests : GameTest
{
    /// <summary>
    /// Sends the first unused traffic car down the lane the player is in and gives it one second of
    /// game time to hit. The assert stops the test there if the run did not end.
    /// </summary>
    void Crash()
    {
        Send<Traffic>(PlayerController.roadLane);
        host.Wait(1);
        Assert.True(PlayerController.stopPlayer);
    }

    /// <summary>
    /// The chances are written into the loaded data after Returning's launch and before StartRun,
    /// so they govern how this run ends. A chance of 1 or 0 makes the outcome the same on every
    /// test run.
    /// </summary>
    void Run(int continueChance, int bonusChance = 0)
    {
        Returning();
        QuietRoad();
        Initialization.data.settings.continueChance = continueChance;
        Initialization.data.settings.bonusChance = bonusChance;
        Initialization.data.settings.coinsToGetBonus = 0;
        StartRun();
    }

    [Fact]
    public void ContinueOfferResumesTheRunWithTheScoreKept()
    {
        // With continueChance 1 the crash opens the continue menu, and the score of 1 should come
        // through it.
        Run(continueChance: 1);
        Score.Increase();
        Crash();
        Assert.Equal("MenuGrow", Clip("UI/Game/Continue Menu"));
        host.Wait(2);
        Assert.Equal("8", Text("UI/Game/Continue Menu/Window/Background/Heart Border/Count"));

        // Continuing loads the scene again, so Reload waits for the new scene and quiets its road
        // once more. The score of 1 checked below has therefore lived through a scene load.
        Reload(() => host.Click("UI/Game/HUD", "ContinueGame"));
        Assert.Contains("rewarded video shown", log.ToString());
        host.Wait(0.5f);
        Assert.True(StartMenu.restarted);
        Assert.Equal("ToResume", Clip("UI"));
        Assert.Equal("1", Text("UI/Top/Score"));
        host.Wait(1.2f);
        Assert.True(Find("UI/Game/HUD").activeSelf);
        Assert.False(PlayerController.stopPlayer);

        // A second crash in the resumed run reaches the end screen within 0.6 s.
        Crash();
        host.Wait(0.6f);
        Assert.True(Find("UI/End").activeSelf);
    }

    [Fact]
    public void EndScreenShowsScoreBestAndCoinsAndSavesTheNewBest()
    {
        // On fresh data, two increases make a score of 2 that is also the best, so Highscore is
        // saved as 2.
        Run(continueChance: 0);
        Score.Increase();
        Score.Increase();
        Crash();
        host.Wait(0.6f);
        Assert.True(Find("UI/End").activeSelf);
        Assert.Equal("2", Text("UI/End/Dead Menu/Window/Score"));
        Assert.Equal("Best: 2", Text("UI/End/Dead Menu/Window/Highscore"));
        Assert.Equal("<color=white>Got:</color> 0", Text("UI/End/Dead Menu/Window/Coins"));
        Assert.Equal("MenuGrow", Clip("UI/End/Dead Menu"));
        Assert.Equal(2, PlayerPrefs.GetInt("Highscore"));
        Assert.Contains("interstitial shown", log.ToString());
        // The id is read back from PlayerPrefs rather than assumed to be Returning's -1.
        var id = PlayerPrefs.GetInt("PlayerID");
        // The entry reaches the board asynchronously, so the board is polled up to 50 times at 50
        // ms (2.5 s) until the row holds score 2. The next line checks the row's start: id, score
        // 2, 0 and the name Ann.
        for (int i = 0; i < 50 && !Board(PublicCode + "/pipe-get/" + id).Contains("|2|"); i++) System.Threading.Thread.Sleep(50);
        Assert.StartsWith(id + "|2|0|Ann|", Board(PublicCode + "/pipe-get/" + id));
    }

    [Fact]
    public void BonusDoublesTheCoinsGotThroughAnAd()
    {
        // Worked example: 3 coins in the run with bonusChance 1 give an offer of 3*2 = 6. After
        // CollectBonus, both the Got line and the Wallet pref read 6.
        Run(continueChance: 0, bonusChance: 1);
        Wallet.AddCoins(3, false);
        Crash();
        host.Wait(0.6f);
        Assert.Equal("MenuGrow", Clip("UI/End/Bonus"));
        Assert.Equal("<color=white>GET</color> <color=#CD853F>3*2 = </color>6", Text("UI/End/Bonus/Window/Reward"));
        host.Click("UI/End", "CollectBonus");
        host.Wait(1.1f);
        Assert.Equal("<color=white>Got:</color> 6", Text("UI/End/Dead Menu/Window/Coins"));
        Assert.Equal(6, PlayerPrefs.GetInt("Wallet"));
        Assert.Equal("MenuShrink", Clip("UI/End/Bonus"));
    }

    [Fact]
    public void BackKeyPausesTheRoadAndResumeGoesOn()
    {
        Returning();
        QuietRoad();
        StartRun();
        // The back key pauses at once: the speed is 0 in the same frame, and the pause theme is
        // playing 2 s later.
        host.Escape();
        Assert.True(Pause.pauseGame);
        Assert.Equal("MenuGrow", Clip("UI/Game/Pause Menu"));
        Assert.Equal(0, PlayerController.staticSpeed);
        host.Wait(2);
        Assert.Equal("Pause Theme", Find("General/Music").GetComponent<AudioSource>().clip.name);

        host.Click("UI/Game/HUD", "ResumeGame");
        Assert.False(Pause.pauseGame);
        Assert.Equal(10, PlayerController.staticSpeed);
        Assert.Equal("MenuShrink", Clip("UI/Game/Pause Menu"));
        host.Wait(2);
        Assert.Equal("Highway Run", Find("General/Music").GetComponent<AudioSource>().clip.name);

        // Back just as a wave starts, with lane 0's car standing at its lane's end. In the pause the
        // car goes back on the road, as the wave may put it; the wave goes on, so after the resume
        // its passes count and start the next wave. No car can end the run: the player's collider is off.
        PlayerController.playerController.GetComponent<BoxCollider2D>().enabled = false;
        var car = Send<Traffic>(0);
        // Waits up to 200 steps of 0.02 s (4 s) for lane 0's car to finish its course and be
        // deactivated.
        for (int i = 0; i < 200 && car.activeSelf; i++) host.Wait(0.02f);
        Send<Traffic>(2);
        for (int i = 0; i < 200 && Score.GetScore() == 0; i++) host.Wait(0.02f);
        host.Escape();
        Send<Traffic>(0);
        host.Wait(2);
        host.Click("UI/Game/HUD", "ResumeGame");
        host.Wait(1.2f);
        Assert.Equal(1, SpawnTraffic.passed);
        Assert.Equal(2, Score.GetScore());
    }

    [Fact]
    public void RestartRunsAgainHomeReturnsToTheMenuAndExitEmptiesTheCache()
    {
        Run(continueChance: 0);
        Crash();
        host.Wait(0.6f);
        // Restart loads the scene again, and after 1.2 s the new run is under way with the player
        // moving.
        Reload(() => host.Click("UI/Game/HUD", "Restart"));
        host.Wait(1.2f);
        Assert.True(Find("UI/Game/HUD").activeSelf);
        Assert.False(PlayerController.stopPlayer);

        // NotRestarted followed by ToMenuAnim leaves the run, and after 0.6 s the menu is shown
        // instead of the HUD.
        host.Click("UI/End/Dead Menu", "NotRestarted");
        host.Click("UI", "ToMenuAnim");
        host.Wait(0.6f);
        Assert.True(Find("UI/Menu").activeSelf);
        Assert.False(Find("UI/Game/HUD").activeSelf);

        // One file and one subfolder go into the cache, so the empty check after exit covers both
        // kinds of entry.
        File.WriteAllText(Path.Combine(Application.temporaryCachePath, "leftover"), "x");
        Directory.CreateDirectory(Path.Combine(Application.temporaryCachePath, "folder"));
        host.Click("UI", "ToExitAnim");
        host.Wait(0.6f);
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Directory.GetFileSystemEntries(Application.temporaryCachePath));
    }
}
