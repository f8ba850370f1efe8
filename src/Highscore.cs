/*
 * Keeps the best score in a static field and shows it on a label, or shows the target score in
 * challenge mode. Score raises it through Increase during a run, and SaveHighscore writes it to
 * PlayerPrefs.
 */
using TMPro;
using UnityEngine;

public class Highscore : MonoBehaviour
{
    public static int highscore;

    private static TextMeshProUGUI highscoreUI;

    private void Start()
    {
        // Set to -1 first so that GetHighscore reads the saved value instead of any value left in
        // the static field from an earlier scene.
        highscore = -1;

        highscoreUI = transform.GetComponent<TextMeshProUGUI>();
        highscore = GetHighscore();
        UpdateText();
    }

    public static void UpdateText()
    {
        if (Tools.challengeMode) highscoreUI.text = "REACH: " + Initialization.data.challenges[Tools.challengeNumber].score;
        else highscoreUI.text = "TOP: " + highscore.ToString();
    }

    public static void Increase(int score)
    {
        highscore = score;
        UpdateText();
    }

    public static void SaveHighscore()
    {
        PlayerPrefs.SetInt("Highscore", highscore);
    }

    public static int GetHighscore()
    {
        if (highscore == -1)
        {
            return PlayerPrefs.GetInt("Highscore");
        }
        return highscore;
    }
}
