/*
 * Counts the score of the current run and shows it, or shows the challenge score in challenge
 * mode. Each Increase updates the label, raises Highscore once it is passed and bumps the distance
 * achievements, and the single-point form also bumps three challenges. When Game.continueGame is
 * set, the score survives a scene reload.
 */
using TMPro;
using UnityEngine;

public class Score : MonoBehaviour
{
    public static bool newHighscore;

    private static int score = 0;
    private static TextMeshProUGUI scoreUI;

    private void Start()
    {
        if (!Game.continueGame) //New game
        {
            score = 0;
        }
        else //Continue game
        {
            // Cleared so that only this one reload keeps the score.
            Game.continueGame = false;
        }

        scoreUI = transform.GetComponent<TextMeshProUGUI>();
        UpdateText();
    }

    public static void Increase()
    {
        // Adds one point and advances each listed achievement and challenge by one.
        score++;
        UpdateText();
        CheckScore();

        Tools.AchievementIncrease("First Ride!");
        Tools.AchievementIncrease("More and More!");
        Tools.AchievementIncrease("Around The World!");

        Tools.ChallengeIncrease("Great Driver!");
        Tools.ChallengeIncrease("No Need To Rush!");
        Tools.ChallengeIncrease("Stick To The Rules!");
    }

    public static void Increase(int amount)
    {
        score += amount;
        UpdateText();
        CheckScore();

        Tools.AchievementIncrease("First Ride!", amount);
        Tools.AchievementIncrease("More and More!", amount);
        Tools.AchievementIncrease("Around The World!", amount);
    }

    public static void UpdateText()
    {
        if (!Tools.challengeMode) scoreUI.text = score.ToString();
        else scoreUI.text = Tools.challengeScore.ToString();
    }

    public static void ChangeColor()
    {
        scoreUI.color = Color.yellow;
    }

    private static void CheckScore()
    {
        // The check is strictly greater than, so matching the highscore does not set newHighscore.
        // With a highscore of 10, a score of 11 makes Highscore 11.
        if (score > Highscore.highscore)
        {
            Highscore.Increase(score);
            newHighscore = true;
        }
    }

    public static int GetScore()
    {
        return score;
    }
}
