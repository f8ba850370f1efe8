/*
 * Checks achievement and challenge progress from play through to the menus. A coin pickup counts
 * toward achievements and unlocks them, and the achievements menu builds one row per entry with
 * its star frame and badge. A chosen challenge counts only in its own run, completes at its target
 * and pays its reward once.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : GameTest
{
    const string List = "UI/Menu/Achievements Menu/Window/Scroll Rect/List";
    const string Challenges = "UI/Menu/Challenges Menu/Window/Scroll Rect/List";

    [Fact]
    public void AchievementsCountUnlockAndShowInTheMenu()
    {
        Returning();
        QuietRoad();
        StartRun();
        // One coin completes My First Earnings! and counts 1 toward Getting Richer!, whose pref
        // holds that count.
        Send<Coin>(1);
        host.Wait(1);
        Assert.Equal(1, PlayerPrefs.GetInt("My First Earnings!"));
        Assert.Equal(1, PlayerPrefs.GetInt("Getting Richer!"));
        Assert.Equal("ShowAchievementUnlocked", Clip("UI/Panels/Achievement Unlocked"));
        Assert.Equal("My First Earnings!", Text("UI/Panels/Achievement Unlocked/Description"));
        Assert.Equal(1, PlayerPrefs.GetInt("AchievementsMark"));
        // A new unlock shows the popup and sets the flag that makes the menu mark grow.
        Assert.Equal("MarkGrow", Clip("UI/Menu/Main Menu/Achievements/Mark"));

        host.Click("UI/Menu/Achievements Menu", "LoadAchievementsMenu");
        var list = Find(List).transform;
        // The menu builds one row per achievement, each named after it, so rows can be looked up
        // by name.
        Assert.Equal(Initialization.data.achievements.Count, list.childCount);
        var first = list.Find("My First Earnings!");
        // Completed entries use the Completed badge sprite; open ones keep the plain badge.
        Assert.Equal("Star 1", first.Find("Frame").GetComponent<Image>().sprite.name);
        Assert.Equal("My First Earnings! Badge Completed", first.Find("Frame").Find("Image").GetComponent<Image>().sprite.name);
        var second = list.Find("Getting Richer!");
        Assert.Equal("Star 2", second.Find("Frame").GetComponent<Image>().sprite.name);
        Assert.Equal("Getting Richer! Badge", second.Find("Frame").Find("Image").GetComponent<Image>().sprite.name);

        host.Click(List + "/Getting Richer!", "LoadAchievementPanel");
        Assert.Equal("1/100", Text("UI/Panels/Achievement Description/Window/Score"));
        Assert.Equal("Earn 100 coins", Text("UI/Panels/Achievement Description/Window/Description"));
    }

    [Fact]
    public void ChallengeCountsInItsRunAndItsRewardIsClaimedOnce()
    {
        Returning();
        QuietRoad();
        Assert.Equal(Initialization.data.challenges.Count, Find(Challenges).transform.childCount);
        // Lowers this challenge's target to 2 so that two coins complete it; the top label shows
        // it as REACH: 2.
        Initialization.data.challenges[3].score = 2;
        host.Click(Challenges + "/My Money!", "Down");
        host.Click("UI/Menu/Challenges Menu", "StartChallenge");
        Assert.Equal("REACH: 2", Text("UI/Top/Highscore"));
        StartRun();

        Send<Coin>(1);
        host.Wait(1);
        Assert.Equal("1", Text("UI/Top/Score"));
        Send<Coin>(1);
        host.Wait(1);
        Assert.Equal("2", Text("UI/Top/Score"));
        // At the target the score turns yellow and the challenge is saved as done.
        Assert.Equal(Color.yellow, Find("UI/Top/Score").GetComponent<TMPro.TextMeshProUGUI>().color);
        Assert.Equal(1, PlayerPrefs.GetInt("My Money!"));

        // A crash then shows the challenge-completed panel in place of the end screen.
        Send<Traffic>(1);
        host.Wait(1);
        Assert.Equal("MenuGrow", Clip("UI/Panels/Challenge Completed"));
        Assert.Equal("My Money!", Text("UI/Panels/Challenge Completed/Window/Background/Name"));
        Assert.False(Find("UI/End").activeSelf);

        Launch();
        // After a relaunch the row offers its reward. Claiming it pays 25, saves a flag named
        // after the challenge plus Reward, and disables the row's button.
        Assert.Equal("Challenge Reward", Find(Challenges + "/My Money!/State").GetComponent<Image>().sprite.name);
        host.Click(Challenges + "/My Money!", "Down");
        host.Click("UI/Menu/Challenges Menu", "Reward");
        Assert.Equal("You got: 25", Text("UI/Panels/Reward/Window/Background/Reward"));
        Assert.Equal(1, PlayerPrefs.GetInt("My Money!Reward"));
        Assert.Equal("Challenge Complete", Find(Challenges + "/My Money!/State").GetComponent<Image>().sprite.name);
        Assert.False(Find(Challenges + "/My Money!/State").GetComponent<Button>().enabled);
    }
}
