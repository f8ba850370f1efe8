/*
 * Runs the gift window: a timed free gift, an ad-watched gift and a doubled ad gift. Each pays
 * gifts.rewardAmount times a multiplier and restarts the countdown through ResetTimer.
 * GameobjectState switches the window between the available state, which shows the claim buttons,
 * and the locked state, which shows the timer text. Open picks the frame animation from that same
 * timer visibility. The timer value is loaded from PlayerPrefs at start, and Tools.StartTimer is
 * called after loading and after each reset.
 */
using UnityEngine;
using TMPro;

public class GiftMenu : MonoBehaviour
{
	public static GiftMenu instance;
	[Tooltip("Get Reward gameobject in Gifts Menu/Window")]
	public GameObject getReward;
	[Tooltip("Ad Reward gameobject in Gifts Menu/Window")]
	public GameObject adReward;
	[Tooltip("Double Reward gameobject in Gifts Menu/Window")]
	public GameObject doubleReward;
	[Tooltip("Timer gameobject in Gifts Menu/Window")]
	public TextMeshProUGUI giftTimerUI;

	public float giftTimer;
	public Animation anim;
	public Animation frameAnim;
	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		anim = GetComponent<Animation>();

		giftTimer = PlayerPrefs.GetFloat("GiftTimer");

		if (Initialization.data.gifts.showAdReward && Initialization.data.general.unityAdsActive) {
			adReward.SetActive(true);
		}

		Tools.StartTimer();
	}

	/// <summary>
	/// true shows the claim button, plus the double button if enabled, and hides the timer text
	/// and, if enabled, the ad button; false reverses each of these.
	/// </summary>
	public void GameobjectState(bool state) {
		getReward.SetActive(state);

		if (Initialization.data.gifts.showAdReward) {
			adReward.SetActive(!state);
		}

		if (Initialization.data.gifts.showDoubleReward) {
			doubleReward.SetActive(state);
		}

		giftTimerUI.enabled = !state;
	}

	public void Open () {
		// A hidden timer text means the gift is available.
		if (giftTimerUI.enabled == false) {
			frameAnim.Play("GiftAvailable");
		} else {
			frameAnim.Play("GiftLocked");
		}
	}

	public void Reward () {
		Rewards.ShowReward(Initialization.data.gifts.rewardAmount);
		ResetTimer();
		UpdateAchievements();
	}

	public void AdReward () {
		if (Initialization.data.general.unityAdsActive && PlayerPrefs.GetInt("RewardedVideoType") == 0 || Initialization.data.advertisements.adVideoReward == false) {
			UnityAds.ShowRewardedAd();
			PlayerPrefs.SetInt("RewardedVideoType", 1);
			StartCoroutine(CheckAdState(1));
		} else if (Initialization.data.advertisements.adVideoReward && PlayerPrefs.GetInt("RewardedVideoType") == 1 || Initialization.data.general.unityAdsActive == false) {
			AdMob.ShowRewardedVideoAd();
			PlayerPrefs.SetInt("RewardedVideoType", 0);
			StartCoroutine(CheckAdState(1));
		}
		// The counts go up as soon as the ad is requested, before CheckAdState learns whether it
		// finished.
		UpdateAchievements();
	}

	public void SetDoubleAdReward () {
		if (Initialization.data.general.unityAdsActive && PlayerPrefs.GetInt("RewardedVideoType") == 0 || Initialization.data.advertisements.adVideoReward == false) {
			UnityAds.ShowRewardedAd();
			PlayerPrefs.SetInt("RewardedVideoType", 1);
			StartCoroutine(CheckAdState(2));
		} else if (Initialization.data.advertisements.adVideoReward && PlayerPrefs.GetInt("RewardedVideoType") == 1 || Initialization.data.general.unityAdsActive == false) {
			AdMob.ShowRewardedVideoAd();
			PlayerPrefs.SetInt("RewardedVideoType", 0);
			StartCoroutine(CheckAdState(2));
		}
		UpdateAchievements();
	}

	public void ResetTimer () {
		StopAllCoroutines();
		GameobjectState(false);
		// Minutes to a stored count, e.g. 30 minutes gives 1800.
		giftTimer = Initialization.data.gifts.durationInMinutes * 60;
		Tools.StartTimer();
	}

	void UpdateAchievements () {
		Tools.AchievementIncrease("Gift Time!");
		Tools.AchievementIncrease("Because You Are Special!");
		Tools.AchievementIncrease("Every Day Like My Birthday!");
	}

	System.Collections.IEnumerator CheckAdState (int amount) {
		yield return new WaitForSeconds(1f);
		if (UnityAds.adIsFinished || AdMob.adIsFinished) {
			// amount is the multiplier passed by AdReward (1) or SetDoubleAdReward (2), e.g. 50
			// becomes 100.
			Rewards.ShowReward(Initialization.data.gifts.rewardAmount * amount);
			ResetTimer();
			StopCoroutine(CheckAdState(amount));
			UnityAds.adIsFinished = false;
			AdMob.adIsFinished = false;
		} else if (AdMob.adIsShowing) {
			StartCoroutine(CheckAdState(amount));
		}
	}
}
