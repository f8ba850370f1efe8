/*
 * Decides what happens when the player dies: on a first death it may offer a continue with a
 * 10-second countdown and a shrinking heart, and otherwise it goes to the end screen. Continue and
 * Countdown reach the scene object through the static instance set in Awake, where duplicates are
 * destroyed. Watching a rewarded ad during the countdown stops it, marks the next death as not
 * first and restarts the run.
 */
using UnityEngine;
using TMPro;

public class Game : MonoBehaviour
{
	[Tooltip("Continue Menu in UI/Game")]
	public MenuState continueMenu;
	[Tooltip("Count in UI/Game/Continue Menu/Window/Background/Heart Border")]
	public TextMeshProUGUI countUI;
	[Tooltip("Heart Fill in UI/Game/Continue Menu/Window/Background/Heart Border/Heart")]
	public Transform heart;

	static bool firstDeath = true;
	public static bool continueGame;

	static Game instance;
	Vector2 startScale;
	Vector2 endScale;
	float journey;
	bool stopAnimation;
	void Awake()
    {
		if (instance == null) {
			instance = this;
		}
		else {
			Destroy(gameObject);
		}
	}

    void Start()
    {
		journey = 1;
		stopAnimation = false;
		startScale = new Vector2(1, 1);
		endScale = new Vector2(1, 0);

		SpawnTraffic.fullSpawning = true;
    }

	public static void Dead () {
		if (Tools.challengeMode && Tools.completed) {
			ChallengesCompleted.ShowChallengePanel(Tools.challengeNumber);
		} else {
			if (firstDeath) Continue();
			else End();

			// Reset after each non-challenge death, so only CheckAdState can make the next death
			// skip the continue offer.
			firstDeath = true;
		}
    }

	static void Continue () {
		// One chance in continueChance of a continue, since integer Random.Range excludes the
		// upper bound; a zero setting is ruled out below.
		int number = Random.Range(0, Initialization.data.settings.continueChance);

		if (Initialization.data.settings.continueChance != 0 && number == 0) {
			instance.StartCoroutine(Countdown(10));
			instance.journey = 0;
			instance.continueMenu.OpenMenu();
		} else {
			End();
		}
    }

	void Update() {
		if (stopAnimation == false) {
			if (journey < 1) {
				// At 0.1 per second, journey goes from 0 to 1 in 10 seconds, matching
				// Countdown(10), while the heart's height lerps from 1 to 0.
				journey += Time.deltaTime * 0.1f;
				heart.localScale = Vector2.Lerp(startScale, endScale, journey);
			}
		}
    }

	static System.Collections.IEnumerator Countdown (int i) {
		instance.countUI.text = i.ToString();
		yield return new WaitForSeconds(1f);
		if (i != 1) {
			// Each step starts a new coroutine for the next number; after the wait at 1, the
			// player is sent to the end screen.
			instance.StartCoroutine(Countdown(i-1));
		} else {
			End();
		}
    }

	static void End () {
		ScreenChanger.instance.ToEndAnim();
    }

	public void ContinueGame () {
		stopAnimation = true;
		// Stops the countdown so it cannot call End while the ad plays.
		StopAllCoroutines();

		if (Initialization.data.general.unityAdsActive && PlayerPrefs.GetInt("RewardedVideoType") == 0 || Initialization.data.advertisements.adVideoReward == false) {
			UnityAds.ShowRewardedAd();
			PlayerPrefs.SetInt("RewardedVideoType", 1);
			StartCoroutine(CheckAdState());
		} else if (Initialization.data.advertisements.adVideoReward && PlayerPrefs.GetInt("RewardedVideoType") == 1 || Initialization.data.general.unityAdsActive == false) {
			AdMob.ShowRewardedVideoAd();
			PlayerPrefs.SetInt("RewardedVideoType", 0);
			StartCoroutine(CheckAdState());
		}
    }

	System.Collections.IEnumerator CheckAdState() {
		yield return new WaitForSeconds(1f);
		if (UnityAds.adIsFinished || AdMob.adIsFinished) {
			firstDeath = false;
			continueGame = true;
			Restart();
			StopCoroutine(CheckAdState());
			UnityAds.adIsFinished = false;
			AdMob.adIsFinished = false;
		} else if (AdMob.adIsShowing) {
			StartCoroutine(CheckAdState());
		}
	}

	public void Restart () {
		ScreenChanger.ToRestartAnim();
		StartMenu.restarted = true;
	}
}
