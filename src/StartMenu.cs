/*
 * Picks the first screen at launch after scheduling a reminder notification. With no saved
 * username, it sets PlayerID to -1 and saves a default name, which loads the Tutorial scene. On a
 * normal launch, it loads the leaderboard when that is enabled and checks the daily gift. After a
 * restart, it resumes play and records the coin count.
 */
using Assets.SimpleAndroidNotifications;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartMenu : MonoBehaviour
{
    [Tooltip("Username in Start Menu/Window")]
    public InputField usernameUI;
    [Tooltip("Leaderboards Menu in Canvas/Menu")]
    public LeaderboardsMenu leaderboards;
    [Tooltip("Daily Gift in UI/Panels")]
    public DailyGift dailyGift;

    /// <summary>
    /// restarted is read here and by MainMenu to keep startCoins. startGame tells Rewards to start
    /// the run once a gift is collected.
    /// </summary>
    public static bool restarted;
    public static bool startGame;

    private void Start()
    {
        LoadNotifications();

        if (string.IsNullOrEmpty(PlayerPrefs.GetString("Username"))) //Username was not set
        {
            PlayerPrefs.SetInt("PlayerID", -1);
            SaveUsername("1");
        }
        else if (!restarted)
        {
            if (Initialization.data.general.leaderboardActive) leaderboards.LoadData();
            dailyGift.CheckDailyGift();
        }
        else //Game was restarted
        {
            ScreenChanger.ToResumeAnim();
            MainMenu.startCoins = Wallet.GetCoins();
        }
    }

    private void LoadNotifications() //Produce at game start, because notifications won't work after put app on pause
    {
        if (Initialization.data.general.reminderNotificationsActive)
        {
            int i = 0;

            // Random picks any entry. Otherwise the stored counter walks the list and wraps: with
            // 3 entries the saved number goes 1, 2, 3, and a stored 3 becomes index 0 again.
            if (Initialization.data.reminderNotifications.random) i = UnityEngine.Random.Range(0, Initialization.data.notificationsLists.Count);
            else
            {
                i = PlayerPrefs.GetInt("ReminderNotificationNumber");
                if (i >= Initialization.data.notificationsLists.Count) i = 0;
                PlayerPrefs.SetInt("ReminderNotificationNumber", i + 1);
            }

            NotificationParams parameters = new NotificationParams
            {
                Id = 1,
                Delay = TimeSpan.FromHours(Initialization.data.reminderNotifications.timeout),
                Title = Initialization.data.notificationsLists[i].title,
                Message = Initialization.data.notificationsLists[i].message,
                Ticker = "Ticker",
                Sound = true,
                Vibrate = true,
                Light = true,
                SmallIcon = (NotificationIcon)Initialization.data.reminderNotifications.index,
                SmallIconColor = Color.white,
                LargeIcon = "app_icon"
            };
            NotificationManager.SendCustom(parameters);
        }
    }

    public void SaveUsername(string username)
    {
        PlayerPrefs.SetString("Username", username);
        // Loads the leaderboard before the Tutorial scene replaces this one.
        leaderboards.LoadData();

        SceneManager.LoadScene("Tutorial"); //Load Tutorial

        Tools.DisplayLog("<b>(Start)</b> Player Username was set: " + PlayerPrefs.GetString("Username"));
    }
}
