/*
 * Checks what happens at start. A first launch goes to the tutorial and a later one to the main
 * scene with the menu. The tutorial's Next button loads the game on its second press, and each
 * start schedules a reminder whose title comes from a rotating list.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void NewPlayerGoesToTheTutorialAndReturningPlayerGetsTheMenu()
    {
        Launch();
        host.Wait(0.1f);
        Assert.NotNull(Initialization.data);
        // First launch: there is no player id yet (-1), and the Tutorial scene is active.
        Assert.Equal(-1, PlayerPrefs.GetInt("PlayerID"));
        Assert.Equal("1", PlayerPrefs.GetString("Username"));
        Assert.Equal("Tutorial", Engine.ActiveScene);

        Launch();
        host.Wait(0.1f);
        Assert.Equal("Food Rush", Engine.ActiveScene);
        // Second launch: the main scene loads, the UI start animation plays, the daily gift check
        // is flagged and an id is registered.
        Assert.Equal("ToStart", Clip("UI"));
        Assert.True(Find("UI").GetComponent<Animation>().isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("FIRST_CheckDailyGift"));
        Assert.NotEqual(-1, PlayerPrefs.GetInt("PlayerID"));
        Assert.False(Find("UI/Menu/Leaderboards Menu/Window/Score Scroll Rect/Loading").activeSelf);
    }

    [Fact]
    public void TutorialNextTwiceLoadsTheGame()
    {
        Launch();
        host.Wait(0.1f);
        host.Click("Tutorial", "Next");
        host.Wait(1);
        Assert.Equal("Tutorial", Engine.ActiveScene);
        Assert.Equal("CircleGrow", Clip("Tutorial"));
        host.Click("Tutorial", "Next");
        host.Wait(1);
        Assert.Equal("Food Rush", Engine.ActiveScene);
    }

    [Fact]
    public void ReminderIsScheduledAtEachStartWithTheTextsInTurn()
    {
        Launch();
        // Four starts in all. The regex pulls out each scheduled title, and the titles cycle
        // through three texts before returning to the first.
        for (int i = 0; i < 3; i++) Returning();
        var titles = Regex.Matches(log.ToString(), @"Notification 1 scheduled .*?\): (.*?) - ").Select(m => m.Groups[1].Value);
        Assert.Equal(new[] { "The road is waiting", "Beat your best", "Coins on the road", "The road is waiting" }, titles);
    }
}
