/*
 * Holds static, game-wide state and helpers: achievement and challenge progress, a one-second gift
 * countdown, logging controlled by a setting, scene restart, quit, and clearing the temporary
 * cache. Achievement progress lives in PlayerPrefs under each achievement's name. Achievements
 * without saveScore also keep a per-run counter in achievementScore, which can only raise the
 * stored value, so they record the best run. Challenge progress counts only when challengeMode is
 * on and the named challenge sits at index challengeNumber. The static members rely on Awake
 * having stored the instance and Start having sized achievementScore.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System.IO;

public class Tools : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static methods use it to run coroutines.
    /// </summary>
    private static Tools tools;

    /// <summary>
    /// -1 means no challenge is chosen; ChallengesButton.Down sets it to a sibling index.
    /// </summary>
    public static int challengeNumber = -1;

    public static bool challengeMode;

    public static int[] achievementScore;

    public static int challengeScore;

    public static bool completed;


    private void Awake()
    {
        tools = this;
    }

    private void Start()
    {
        // Rebuilt on every scene load, so the per-run counters start again at zero.
        achievementScore = new int[Initialization.data.achievements.Count];

        // challengeScore carries over only when Game.continueGame is set.
        if (!Game.continueGame)
        {
            challengeScore = 0;
        }

        completed = false;
    }

    public static void AchievementIncrease(string name)
    {
        var i = 0;

        foreach (var achievement in Initialization.data.achievements)
        {
            // Updates only the first matching achievement that is still below its target. Once the
            // stored value reaches the target, later calls skip it.
            if (Initialization.data.general.achievementsActive && achievement.name == name && PlayerPrefs.GetInt(achievement.name) < achievement.scoreToReach)
            {
                var score = PlayerPrefs.GetInt(achievement.name);

                // With saveScore, progress accumulates across runs, e.g. stored 4 becomes 5.
                // Otherwise the run counter only raises the stored value: with stored 7 and a run
                // count of 3, the counter becomes 4 and the stored value stays 7.
                if (achievement.saveScore)
                {
                    PlayerPrefs.SetInt(achievement.name, ++score);
                }
                else
                {
                    achievementScore[i]++;

                    if (achievementScore[i] > PlayerPrefs.GetInt(achievement.name))
                    {
                        PlayerPrefs.SetInt(achievement.name, achievementScore[i]);
                    }
                }

                // Each step adds 1 from below the target, so equality fires the unlock exactly
                // once, on the step that reaches it.
                if (PlayerPrefs.GetInt(achievement.name) == achievement.scoreToReach)
                {
                    MainMenu.ActivateMark("Achievements");
                    AchievementUnlocked.ShowAchievementUnlocked(i);
                    DisplayLog("<b>(Achievements)</b> Achievement: \"" + achievement.name + "\" completed");
                }

                break;
            }

            // i follows the list index, which both achievementScore and the unlock popup use.
            i++;
        }
    }

    public static void AchievementIncrease(string name, int amount)
    {
        var i = 0;

        foreach (var achievement in Initialization.data.achievements)
        {
            if (Initialization.data.general.achievementsActive && achievement.name == name && PlayerPrefs.GetInt(achievement.name) < achievement.scoreToReach)
            {
                var score = PlayerPrefs.GetInt(achievement.name);

                if (achievement.saveScore)
                {
                    PlayerPrefs.SetInt(achievement.name, score += amount);
                }
                else
                {
                    achievementScore[i] += amount;

                    if (achievementScore[i] > PlayerPrefs.GetInt(achievement.name))
                    {
                        PlayerPrefs.SetInt(achievement.name, achievementScore[i]);
                    }
                }

                // An amount above 1 can jump past the target, so the test is >=; the guard above
                // stops any further calls.
                if (PlayerPrefs.GetInt(achievement.name) >= achievement.scoreToReach)
                {
                    MainMenu.ActivateMark("Achievements");
                    AchievementUnlocked.ShowAchievementUnlocked(i);
                    DisplayLog("<b>(Achievements)</b> Achievement: \"" + achievement.name + "\" completed");
                }

                break;
            }

            i++;
        }
    }

    public static void ChallengeIncrease(string name)
    {
        var i = 0;

        if (challengeMode)
        {
            foreach (var challenge in Initialization.data.challenges)
            {
                // Name and position must both match; a challenge with the same name at another
                // index is ignored.
                if (challenge.name == name && challengeNumber == i)
                {
                    challengeScore++;

                    Score.UpdateText();

                    // Fires once when single steps reach the target; after that the score keeps
                    // rising without firing again.
                    if (challengeScore == challenge.score)
                    {
                        ChallengeCompleted(challenge);
                    }

                    break;
                }

                i++;
            }
        }
    }

    public static void ChallengeIncrease(string name, int amount)
    {
        var i = 0;

        if (challengeMode)
        {
            foreach (var challenge in Initialization.data.challenges)
            {
                if (challenge.name == name && challengeNumber == i)
                {
                    challengeScore += amount;

                    Score.UpdateText();

                    // Fires only on the call that crosses the target: with target 10, score 8 and
                    // amount 5, the new score 13 is >= 10 and the old score 8 is < 10.
                    if (challengeScore >= challenge.score && challengeScore - amount < challenge.score)
                    {
                        ChallengeCompleted(challenge);
                    }

                    break;
                }

                i++;
            }
        }
    }

    private static void ChallengeCompleted(Challenge challenge)
    {
        PlayerPrefs.SetInt(challenge.name, 1);

        completed = true;

        Score.ChangeColor();

        GameSounds.Play(Initialization.data.sounds.completed);

        MainMenu.ActivateMark("Challenges");

        DisplayLog("<b>(Challenges)</b> Challenge \"" + challenge.name + "\" Completed");
    }

    public static void StartTimer()
    {
        // Stops every coroutine on this instance first, so only one countdown runs at a time.
        tools.StopAllCoroutines();
        tools.StartCoroutine(Timer());
    }

    private static IEnumerator Timer()
    {
        // Each tick takes one second off giftTimer, saves it under "GiftTimer" and shows it as
        // hours:minutes:seconds, e.g. 3725 becomes "01:02:05". It then waits one second and starts
        // a new Timer.
        if (GiftMenu.instance.giftTimer > 0)
        {
            GiftMenu.instance.giftTimer--;

            PlayerPrefs.SetFloat("GiftTimer", GiftMenu.instance.giftTimer);

            GiftMenu.instance.giftTimerUI.text = string.Format("{0:00}:{1:00}:{2:00}", ((int)(GiftMenu.instance.giftTimer / 3600)) % 60, ((int)(GiftMenu.instance.giftTimer / 60)) % 60, ((int)GiftMenu.instance.giftTimer % 60));

            yield return new WaitForSeconds(1);

            tools.StartCoroutine(Timer());
        }
        else
        {
            // When the countdown reaches zero, the Gifts mark is raised and the gift objects are
            // enabled.
            MainMenu.ActivateMark("Gifts");
            GiftMenu.instance.GameobjectState(true);

            tools.StopCoroutine(Timer());
        }
    }

    public static void DisplayLog(string message)
    {
        if (Initialization.data.settings.showLogs)
        {
            Debug.Log(message);
        }
    }

    public static void RestartGame()
    {
        // challengeMode survives the reload only when StartMenu.restarted is set.
        if (!StartMenu.restarted)
        {
            challengeMode = false;
        }

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public static void ExitGame()
    {
        Application.Quit();
    }

    private void OnApplicationQuit()
    {
        DeleteCache();
    }

    /// <summary>
    /// Deletes every file and, recursively, every subfolder of the temporary cache path, leaving
    /// the folder itself in place.
    /// </summary>
    public static void DeleteCache()
    {
        var path = Application.temporaryCachePath;

        DirectoryInfo directory = new DirectoryInfo(path);

        foreach (FileInfo file in directory.GetFiles())
        {
            file.Delete();
        }

        foreach (DirectoryInfo subDirectory in directory.GetDirectories())
        {
            subDirectory.Delete(true);
        }
    }
}
