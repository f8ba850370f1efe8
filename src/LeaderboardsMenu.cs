/*
 * Shows an online leaderboard and the local player's own row, and registers the player with the
 * leaderboard web service on first use. LoadData is the entry point: when online and enabled it
 * either runs Add or goes straight to Load. Add picks a new ID, registers it with a zero score,
 * stores it in PlayerPrefs and then chains into Load. Load downloads the score list, rebuilds the
 * rows from a template child, sizes the list, then fetches the player's own entry and grants
 * placement achievements. Reads use the public code and writes use the private code.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;

public class LeaderboardsMenu : MonoBehaviour
{
    [Tooltip("List gameobject in Leaderboards Menu/Window/Score Scroll Rect")] public Transform list;
    public Transform playerScore;
    [Tooltip("Loading gameobject in Leaderboards Menu/Window/Score Scroll Rect")] public GameObject loading;

    const string webURL = "http://dreamlo.com/lb/";

    static LeaderboardsMenu leaderboards;

    void Start()
    {
        leaderboards = this;
        loading.SetActive(true);
        // The player's place, name and score children stay hidden until Load has parsed the
        // player's own entry.
        playerScore.GetChild(0).gameObject.SetActive(false);
        playerScore.GetChild(1).gameObject.SetActive(false);
        playerScore.GetChild(2).gameObject.SetActive(false);
    }

    public void LoadData()
    {
        if (Initialization.isConnected && Initialization.data.general.leaderboardActive)
        {
            // A stored ID of -1 means the player has no leaderboard entry yet, so Add registers
            // one before loading.
            if (PlayerPrefs.GetInt("PlayerID") == -1)
            {
                StartCoroutine(Add());
            }
            else
            {
                StartCoroutine(Load());
            }
        }
    }

    public void OpenMenu()
    {
        if (Initialization.isConnected)
        {
            GetComponent<MenuState>().OpenMenu();
        }
        else
        {
            NoInternetConnection.ShowPanel();
        }
    }

    IEnumerator Load()
    {
        UnityWebRequest www = UnityWebRequest.Get(webURL + Initialization.data.leaderboards.publicCode + "/pipe/" + Initialization.data.leaderboards.scoreAmount);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("Error downloading: " + www.error);
        }
        else
        {
            string[] allEntries = www.downloadHandler.text.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
            LeadHighscore[] highscoresList = new LeadHighscore[allEntries.Length];

            for (int i = 0; i < allEntries.Length; i++)
            {
                // Each line is split on '|', and the code reads the score from field 1, the name
                // from field 3 and the zero-based place from field 5.
                string[] entryInfo = allEntries[i].Split(new[] { '|' });

                // Parse details
                int place = int.Parse(entryInfo[5]);
                string username = entryInfo[3];
                int score = int.Parse(entryInfo[1]);

                highscoresList[i] = new LeadHighscore(place, username, score);
            }

            // Child 0 of the content is the row template, so the loop starts at 1 and keeps it.
            // Destroy is deferred to the end of the frame, so the child indices stay valid while
            // the loop runs.
            for(int i = 1; i < list.GetChild(0).childCount; i++)
            {
                Destroy(list.GetChild(0).GetChild(i).gameObject);
            }

            foreach (LeadHighscore s in highscoresList)
            {
                Transform newEntry = Instantiate(list.GetChild(0).GetChild(0), list.GetChild(0));
                // Places are zero-based, so place 0 is shown as "1.".
                newEntry.GetChild(0).GetComponent<TextMeshProUGUI>().text = (s.place + 1) + ".";
                TextMeshProUGUI usernameText = newEntry.GetChild(1).GetComponent<TextMeshProUGUI>();
                // Rich text is turned off so that tags typed into a username are shown as plain
                // text.
                usernameText.richText = false;
                usernameText.text = s.username;
                newEntry.GetChild(2).GetComponent<TextMeshProUGUI>().text = s.score.ToString();
            }

            // After the template is destroyed, the first new row becomes child 0 and serves as the
            // template on the next load.
            Destroy(list.GetChild(0).GetChild(0).gameObject);

            // Each row takes 20 units of height plus 50 extra. For example, 4 entries give a
            // height of 130 and a y position of -80. When there are at least scoreAmount entries,
            // the height is capped at that count.
            if(highscoresList.Length < Initialization.data.leaderboards.scoreAmount)
            {
                list.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(0, 20 * highscoresList.Length + 50);
                list.GetChild(0).GetComponent<RectTransform>().position = new Vector2(0, -(20 * highscoresList.Length));
            }
            else
            {
                list.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(0, 20 * Initialization.data.leaderboards.scoreAmount + 50);
                list.GetChild(0).GetComponent<RectTransform>().position = new Vector2(0, -(20 * Initialization.data.leaderboards.scoreAmount));
            }

            // With fewer than 7 rows the content pivots at its top, and from 7 rows on it pivots
            // at its bottom.
            if (highscoresList.Length < 7)
            {
                list.GetChild(0).GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1);
            }
            else
            {
                list.GetChild(0).GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0);
            }

            www = UnityWebRequest.Get(webURL + Initialization.data.leaderboards.publicCode + "/pipe-get/" + PlayerPrefs.GetInt("PlayerID"));
            yield return www.SendWebRequest();
            string[] player_info = www.downloadHandler.text.Split(new[] { '|' });
            // A reply with fewer than 6 fields cannot be parsed, so the player row stays hidden
            // and only the loading indicator is turned off.
            if (player_info.Length < 6)
            {
                loading.SetActive(false);
                yield break;
            }

            // Parse details
            int playerPlace = int.Parse(player_info[5]);
            string playerUsername = player_info[3];
            int playerPoints = int.Parse(player_info[1]);

            playerScore.GetChild(0).GetComponent<TextMeshProUGUI>().text = (playerPlace + 1) + ".";
            TextMeshProUGUI playerUsernameText = playerScore.GetChild(1).GetComponent<TextMeshProUGUI>();
            playerUsernameText.richText = false;
            playerUsernameText.text = playerUsername;
            playerScore.GetChild(2).GetComponent<TextMeshProUGUI>().text = playerPoints.ToString();

            playerScore.GetChild(0).gameObject.SetActive(true);
            playerScore.GetChild(1).gameObject.SetActive(true);
            playerScore.GetChild(2).gameObject.SetActive(true);

            Tools.DisplayLog("<b>(Leaderboards)</b> Player score loaded. Leaderboards finished");

            // The checks are cumulative: place 0 raises all three achievements, place 3 raises the
            // last two, and place 7 raises only the last one.
            if (playerPlace == 0)
            {
                Tools.AchievementIncrease("Best Of The Best!");
            }

            if (playerPlace < 5)
            {
                Tools.AchievementIncrease("One Of The Best!");
            }

            if (playerPlace < 10)
            {
                Tools.AchievementIncrease("Out Of Noob League!");
            }

            loading.SetActive(false);
        }
    }

    public static void UpdateLeaderboards()
    {
        // The request is fire-and-forget and overwrites the entry under the stored PlayerID with
        // the current highscore and the escaped username.
        UnityWebRequest www = UnityWebRequest.Get(webURL + Initialization.data.leaderboards.privateCode + "/add/" + PlayerPrefs.GetInt("PlayerID") + "/" + Highscore.GetHighscore() + "/0/" + UnityWebRequest.EscapeURL(PlayerPrefs.GetString("Username")));
        www.SendWebRequest();
    }

    IEnumerator Add()
    {
        UnityWebRequest www = UnityWebRequest.Get(webURL + Initialization.data.leaderboards.publicCode + "/pipe/");
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            yield break;
        }

        // The new ID is the count of pieces after splitting on newline, with empty pieces kept.
        // For example, two lines plus a trailing newline give 3, and an empty reply gives 1.
        int player_id = www.downloadHandler.text.Split(new[] { '\n' }).Length;

        www = UnityWebRequest.Get(webURL + Initialization.data.leaderboards.privateCode + "/add/" +  player_id + "/0/0/" + UnityWebRequest.EscapeURL(PlayerPrefs.GetString("Username")));
        yield return www.SendWebRequest();

        // The ID is saved only after the add request has been sent, so a later LoadData goes to
        // Load instead of registering again.
        PlayerPrefs.SetInt("PlayerID", player_id);

        Tools.DisplayLog("New player id added: " + player_id);

        StartCoroutine(Load());
    }

    public class LeadHighscore
    {
        public int place;
        public string username;
        public int score;

        public LeadHighscore(int place, string username, int score)
        {
            this.place = place;
            this.username = username;
            this.score = score;
        }
    }
}
