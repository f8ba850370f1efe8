using System;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Offers the next dailyRewardAmount entry once rewardTimeout hours have passed since the last
/// claim, optionally doubled by watching an ad.
/// </summary>
public class DailyGift : MonoBehaviour
{
    [Tooltip("Daily Gift gameobject")]
    public MenuState dailyGiftMenu;
    [Tooltip("Get2X gameobject in Daily Gift/Window/Daily Gift Buttons")]
    public GameObject getDoubleReward;
    [Tooltip("Reward gameobject in Daily Gift/Window")]
    public TextMeshProUGUI reward;

    public static TimeSpan duration;

    /// <summary>
    /// -1 means not yet read this session. The very first launch reads 0 and then stores 1, so no
    /// gift opens on that launch.
    /// </summary>
    public static int firstCheck = -1;
    private string previousDate;
    private int giftNumber;

    public void CheckDailyGift()
    {
        if (firstCheck == -1)
        {
            firstCheck = PlayerPrefs.GetInt("FIRST_CheckDailyGift", 0);
            PlayerPrefs.SetInt("FIRST_CheckDailyGift", 1);
        }

        if (Initialization.data.general.dailyGiftActive && firstCheck == 1) //Не первый ли раз загружается меню
        {
            // giftNumber is the count of claimed gifts. Past the end, only loopReward restarts it:
            // with 7 rewards, 7 becomes index 0.
            giftNumber = PlayerPrefs.GetInt("DailyGiftNumber");

            //Не была взята последняя награда и есть ли выбор перезапуска списка наград с начала
            if ((giftNumber < Initialization.data.dailyGifts.dailyRewardAmount.Count) || (giftNumber >= Initialization.data.dailyGifts.dailyRewardAmount.Count && Initialization.data.dailyGifts.loopReward))
            {
                if (giftNumber >= Initialization.data.dailyGifts.dailyRewardAmount.Count) giftNumber = 0;

                previousDate = PlayerPrefs.GetString("DailyGiftPreviousTime"); //Last DateTime when Daily Gift was opened

                // With no stored claim time, the gift opens at once.
                if (string.IsNullOrEmpty(previousDate)) //Install new game or change username
                {
                    OpenDailyGift();
                    // Rewards.GetReward will run the start animation after the coins are taken,
                    // instead of it running here.
                    StartMenu.startGame = true;
                }
                else
                {
                    // Written with DateTime.Now.ToString and parsed with Convert.ToDateTime, both
                    // under the current culture, so both must use the same one.
                    DateTime previousTime = Convert.ToDateTime(previousDate);
                    DateTime currentTime = DateTime.Now;
                    duration = currentTime - previousTime;

                    Tools.DisplayLog("<b>(Daily Gifts)</b> Last gift was opened " + duration + " before.");

                    // rewardTimeout counts hours, 24 and more included.
                    if (duration >= TimeSpan.FromHours(Initialization.data.dailyGifts.rewardTimeout)) //It's time to get new daily gift
                    {
                        OpenDailyGift();
                        StartMenu.startGame = true;
                    }
                    else ScreenChanger.ToStartAnim();
                }
            }
            else ScreenChanger.ToStartAnim();
        }
        else ScreenChanger.ToStartAnim();
    }

    private void OpenDailyGift()
    {
        // Nothing in this class shows the button again.
        if (!Initialization.data.dailyGifts.doubleAdReward || !Initialization.isConnected) //If doubleAdReward is disabled OR not connected to Internet
        {
            getDoubleReward.SetActive(false);
        }

        // giftNumber must already be set by CheckDailyGift.
        reward.text = Initialization.data.dailyGifts.dailyRewardAmount[giftNumber].ToString();

        dailyGiftMenu.OpenMenu();
    }

    public void Reward()
    {
        // Paid with the current index before ResetTimer advances it.
        Rewards.ShowReward(Initialization.data.dailyGifts.dailyRewardAmount[giftNumber]);
        ResetTimer();
        UpdateAchievements();
    }

    public void DoubleAdReward()
    {
        // RewardedVideoType alternates networks, 0 for Unity Ads then 1 for AdMob. With
        // adVideoReward off, Unity Ads is always used; with Unity Ads off, AdMob is.
        if ((Initialization.data.general.unityAdsActive && PlayerPrefs.GetInt("RewardedVideoType") == 0) || !Initialization.data.advertisements.adVideoReward) //Unity Ads
        {
            UnityAds.ShowRewardedAd();
            PlayerPrefs.SetInt("RewardedVideoType", 1); //Next
            // Amount 2 doubles the gift: 50 pays 100.
            StartCoroutine(CheckAdState(2));
        }
        else if ((Initialization.data.advertisements.adVideoReward && PlayerPrefs.GetInt("RewardedVideoType") == 1) || !Initialization.data.general.unityAdsActive) //AdMob
        {
            AdMob.ShowRewardedVideoAd();
            PlayerPrefs.SetInt("RewardedVideoType", 0); //Next
            StartCoroutine(CheckAdState(2));
        }
    }

    /// <summary>
    /// Checks once a second, starting a fresh coroutine each time, until the ad is closed; a finished
    /// one pays.
    /// </summary>
    private IEnumerator CheckAdState(int amount) //Check if the player watched ad to the end
    {
        yield return new WaitForSeconds(1);
        if (UnityAds.adIsFinished || AdMob.adIsFinished) //Ad is finished
        {
            Rewards.ShowReward((Initialization.data.dailyGifts.dailyRewardAmount[giftNumber] * amount));

            ResetTimer();

            StopCoroutine(CheckAdState(amount));

            // Cleared so the next ad isn't counted as already finished.
            UnityAds.adIsFinished = false;
            AdMob.adIsFinished = false;
        }
        else if (AdMob.adIsShowing) StartCoroutine(CheckAdState(amount));
    }

    private void ResetTimer()
    {
        // Pre-increment stores the next index: claiming gift 0 stores 1.
        PlayerPrefs.SetInt("DailyGiftNumber", ++giftNumber); //Set new gift after wait time
        PlayerPrefs.SetString("DailyGiftPreviousTime", DateTime.Now.ToString()); //Reset wait time

        LoadNotifications(); //Update Notification
    }

    private void UpdateAchievements()
    {
        Tools.AchievementIncrease("Gift Time!");
        Tools.AchievementIncrease("Because You Are Special!");
        Tools.AchievementIncrease("Every Day Like My Birthday!");
    }

    /// <summary>
    /// Id 2 fires rewardTimeout hours after the claim, when the next gift becomes due.
    /// </summary>
    private void LoadNotifications() //Produce at game start, because notifications won't work after put app on pause
    {
        if (Initialization.data.general.dailyGiftNotificationsActive)
        {
            Assets.SimpleAndroidNotifications.NotificationParams parameters = new Assets.SimpleAndroidNotifications.NotificationParams
            {
                Id = 2,
                Delay = TimeSpan.FromHours(Initialization.data.dailyGifts.rewardTimeout),
                Title = Initialization.data.dailyGiftNotifications.title,
                Message = Initialization.data.dailyGiftNotifications.message,
                Ticker = "Ticker",
                Sound = true,
                Vibrate = true,
                Light = true,
                SmallIcon = (Assets.SimpleAndroidNotifications.NotificationIcon)Initialization.data.dailyGiftNotifications.index,
                SmallIconColor = Color.white,
                LargeIcon = "app_icon"
            };
            Assets.SimpleAndroidNotifications.NotificationManager.SendCustom(parameters);
        }
    }
}
