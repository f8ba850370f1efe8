/*
 * Holds the game's configuration in a Data ScriptableObject built from serializable sections:
 * general switches, ads, gifts, notifications, settings, sounds, music and sprites. Unity edits
 * these sections as an asset. The Initialization component's Awake loads that asset from Resources
 * into the static data field and records whether a network is reachable. Other components read
 * Initialization.data and Initialization.isConnected statically, so they rely on this Awake having
 * run first; AdMob.Awake, for one, reads both.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// CreateAssetMenu lets a Data asset be created from the editor's Create menu; Initialization loads
/// the one at Resources path Data/Data.
/// </summary>
[ExecuteInEditMode]
[CreateAssetMenu(fileName = "Data", menuName = "Project Data")]
public class Data : ScriptableObject
{
    //You can use variables like these because these variables are public un Data class
    //that has been serialized...
    public General general = new General();
    /// <summary>
    /// Each section is created inline, so a freshly created asset starts with non-null sections and
    /// empty lists rather than nulls.
    /// </summary>
    public Style style = new Style();//fonts
    public List<Achievement> achievements = new List<Achievement>();
    public List<Challenge> challenges = new List<Challenge>();
    public Leaderboards leaderboards = new Leaderboards();
    public Gifts gifts = new Gifts();
    public DailyGifts dailyGifts = new DailyGifts();
    /// <summary>
    /// Read by AdMob to decide whether banners and interstitials show and how launches are counted
    /// between them.
    /// </summary>
    public Advertisements advertisements = new Advertisements();
    public IAPurchases iapurchases = new IAPurchases();
    public DailyGiftNotifications dailyGiftNotifications = new DailyGiftNotifications();
    public ReminderNotifications reminderNotifications = new ReminderNotifications();
    public List<NotificationsList> notificationsLists = new List<NotificationsList>();
    public Sounds sounds = new Sounds();
    public Music music = new Music();
    public Settings settings = new Settings();
    public Sprites sprites = new Sprites();
}

/// <summary>
/// Feature switches, all off until enabled in the asset.
/// </summary>
[System.Serializable]
public class General
{
    public bool achievementsActive = false;
    public bool challengesActive = false;
    public bool giftsActive = false;
    public bool dailyGiftActive = false;
    public bool unityAdsActive = false;
    public bool adMobActive = false;
    public bool texturesActive = false;
    public bool leaderboardActive = false;
    public bool iapurchasesActive = false;
    public bool dailyGiftNotificationsActive = false;
    public bool reminderNotificationsActive = false;
    //Sound & Sync Management
    public bool soundsActive = false;
    public bool musicActive = false;
}

[System.Serializable]
public class Sprites
{
    public Sprite challengeActive;
    public Sprite challengeComplete;
    public Sprite challengeReward;
    public Sprite[] achievementStars = new Sprite[3];
}

[System.Serializable]
public class Style
{
    public GUIStyle boldFont;
    public GUIStyle regularFont;
}

[System.Serializable]
public class Achievement
{
    public string name;
    public Sprite active;
    public Sprite completed;
    public string description;
    public int stars;
    public int scoreToReach;
    public bool saveScore;
}

[System.Serializable]
public class Challenge
{
    public Sprite image;
    public string name;
    public string description;
    public int score;
    public bool giveReward = false;
    public int reward;
}

#region Main Data
[System.Serializable]
public class Gifts
{
    public int rewardAmount;
    public int durationInMinutes;
    public bool showDoubleReward;
    public bool showAdReward;
}


[System.Serializable]
public class DailyGifts
{
    public List<int> dailyRewardAmount = new List<int>();
    public int rewardTimeout;
    public bool doubleAdReward;
    public bool loopReward = false;
}

[System.Serializable]
public class Advertisements
{
    public bool testMode = false;
    public string androidAppID;
    public string iphoneAppID;
    /// <summary>
    /// Gates both the banner shown in AdMob.Awake and the one shown from AdMob.onBannerLoaded.
    /// </summary>
    public bool adBanner = false;
    /// <summary>
    /// AdMob.Awake copies this into the PlayerPrefs key "bannerDelay" each time it shows the
    /// banner, then counts that key down by one per launch; 0 shows the banner on every launch.
    /// </summary>
    public int bannerDelay = 0;
    public string androidBannerUnitID;
    public string iphoneBannerUnitID;
    /// <summary>
    /// Also checked by AdMob.ShowInterstitialAd on every call, not only at startup.
    /// </summary>
    public bool adInterstitials = false;
    /// <summary>
    /// AdMob.Awake copies this into PlayerPrefs "interstitialsDelay" whenever that key is 0, then
    /// counts it down once per launch.
    /// </summary>
    public int interstitialsDelay = 0;
    public string androidInterstitialsUnitID;
    public string iphoneInterstitialsUnitID;
    public bool adVideoReward = false;
    public string androidVideoRewardUnitID;
    public string iphoneVideoRewardUnitID;
}

[System.Serializable]
public class Leaderboards
{
    public string privateCode;
    public string publicCode;
    public int scoreAmount = 0;
}

/// <summary>
/// The prices set here only seed a new asset; values saved in an existing asset override them.
/// </summary>
[System.Serializable]
public class IAPurchases
{
    public float coins100 = 1.99f;
    public float coins200 = 2.99f;
    public float coins400 = 3.99f;
    public float coins800 = 4.99f;
    public float removeAds = 2.99f;
}
#endregion

#region Notifications

[System.Serializable]
public class DailyGiftNotifications
{
    /// <summary>
    /// Index into options, so the default 0 selects "Bell".
    /// </summary>
    public int index = 0;   //Selected icon
    public string title;
    public string message;
    public string[] options = new string[] { "Bell", "Clock", "Event", "Heart", "Message", "Star" };
}

[System.Serializable]
public class ReminderNotifications
{
    /// <summary>
    /// Same indexing as in DailyGiftNotifications: 0 selects the first entry of options.
    /// </summary>
    public int index = 0;   //Selected icon
    public int timeout = 0;
    public bool random = false;  //Randomly selection
    public string[] options = new string[] { "Bell", "Clock", "Event", "Heart", "Message", "Star" };
}

[System.Serializable]
public class NotificationsList
{
    public string title;
    public string message;
}
#endregion

#region Settings
[System.Serializable]
public class Settings
{
    public bool showLogs = false;
    public int bonusChance = 0;
    public int coinsToGetBonus = 0;
    public int continueChance = 0;
    public bool rateActive = false; //if true, enable rate gift
    public int minStars = 0;
    public string productName;
    public bool getRateReward = false;
    public int rateRewardAmount = 0;
    public bool facebookActive = false;
    public bool twitterActive = false;
    public bool instagramActive = false;
    public string facebookLink;
    public string twitterLink;
    public string instagramLink;
    public bool getSocialReward = false;
    public int socialRewardAmount = 0;
}
#endregion

#region Sounds
[System.Serializable]
public class Sounds
{
    public AudioClip buttonClick;
    public AudioClip carSwitchLane;
    public AudioClip carJump;
    public AudioClip carCrash;
    public AudioClip carHonk;
    public AudioClip carBoost;
    public AudioClip pickup;
    public AudioClip reward;
    public AudioClip unlocked;
    public AudioClip completed;
}

[System.Serializable]
public class Music
{
    public AudioClip menuMusic;
    public AudioClip pauseMusic;
    public List<AudioClip> gameMusic = new List<AudioClip>();
    public bool loopSong;
    public bool shuffleSongs;
}
#endregion

#region Initialize Game Services
//Initializes the game, then you can configure your data in the "Data" Asset
//that has been configured below...
public class Initialization : MonoBehaviour
{
    /// <summary>
    /// Null if nothing at Resources path Data/Data is a Data asset, because the as cast yields null
    /// instead of throwing.
    /// </summary>
    public static Data data;
    /// <summary>
    /// Set once in Awake; nothing in this class updates it if connectivity changes later.
    /// </summary>
    public static bool isConnected;
    private void Awake()
    {
        Debug.Log("time: " + Time.timeSinceLevelLoad);
        data = Resources.Load("Data/Data") as Data;
        Debug.Log("time after load Data: " + Time.timeSinceLevelLoad);
        Debug.Log("time after load Data: " + Time.time);
        // internetReachability only reports whether a network route exists through a carrier or
        // local network, not whether the internet actually answers.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            isConnected = true;
        }
        else
        {
            isConnected = false;
        }
    }

    private void Start()
    {
        Debug.Log("time start: " + Time.timeSinceLevelLoad);
    }
}
#endregion
