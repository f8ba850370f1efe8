/*
 * Shows the end-of-run screen. It works out the coins earned this run, fills the score and target
 * texts for challenge or normal mode, and opens either the bonus menu or the dead menu. The bonus
 * menu offers to double those coins through a rewarded ad. After CollectBonus starts an ad,
 * CheckAdState polls the static ad flags; once one reports finished, it credits the coins and
 * switches to the dead menu.
 */
using UnityEngine;
using TMPro;

public class End : MonoBehaviour
{
	[Tooltip("Bonus gameobject in End")]
	public MenuState bonusMenu;
	[Tooltip("Dead Menu gameobject in End")]
	public DeadMenu deadMenu;
	[Tooltip("Reward gameobject in End/Bonus/Window")]
	public TextMeshProUGUI rewardUI;
	[Tooltip("Score gameobject in Dead Menu/Window")]
	public TextMeshProUGUI scoreUI;
	[Tooltip("Coins gameobject in Dead Menu/Window")]
	public TextMeshProUGUI coinsUI;
	[Tooltip("Highscore gameobject in Dead Menu/Window")]
	public TextMeshProUGUI highscoreUI;

	int earnedCoins;
	void Start()
    {
		// Wallet total minus the total at run start, e.g. 150 minus 100 gives 50.
		earnedCoins = Wallet.GetCoins() - MainMenu.startCoins;

		if (Tools.challengeMode) {
			scoreUI.text = Tools.challengeScore.ToString();
			highscoreUI.text = "Reach: " + Initialization.data.challenges[Tools.challengeNumber].score;
		}
		else {
			scoreUI.text = Score.GetScore().ToString();
			highscoreUI.text = "Best: " + Highscore.GetHighscore();
		}
		
		// Integer Random.Range excludes the upper bound, so 0 comes up once in bonusChance rolls,
		// e.g. one in three for 3.
		int number = Random.Range(0, Initialization.data.settings.bonusChance);

		if (Initialization.data.settings.bonusChance != 0 && number == 0 && earnedCoins >= Initialization.data.settings.coinsToGetBonus) {

			rewardUI.text = string.Format("<color=white>GET</color> <color=#CD853F>{0}*2 = </color>{1}", earnedCoins, earnedCoins*2);
			bonusMenu.OpenMenu();
		}
		else {
			coinsUI.text = "<color=white>Got:</color> " + earnedCoins;
			deadMenu.OpenMenu();
		}
    }

	public void CollectBonus () {
		// && binds tighter than ||, so Unity Ads plays when it is active and the saved type is 0,
		// or whenever ad rewards are off. The saved type then flips, so the next request goes to
		// the other network.
		if (Initialization.data.general.unityAdsActive && PlayerPrefs.GetInt("RewardedVideoType") == 0 || Initialization.data.advertisements.adVideoReward == false) {
			UnityAds.ShowRewardedAd();
			PlayerPrefs.SetInt("RewardedVideoType", 1);
			StartCoroutine(CheckAdState(earnedCoins));
		} else if (Initialization.data.advertisements.adVideoReward && PlayerPrefs.GetInt("RewardedVideoType") == 1 || Initialization.data.general.unityAdsActive == false) {
			AdMob.ShowRewardedVideoAd();
			PlayerPrefs.SetInt("RewardedVideoType", 0);
			StartCoroutine(CheckAdState(earnedCoins));
		}
    }

	System.Collections.IEnumerator CheckAdState(int amount) {
		yield return new WaitForSeconds(1f);
		if (UnityAds.adIsFinished || AdMob.adIsFinished) {
			coinsUI.text = "<color=white>Got:</color> " + amount*2;
			Wallet.AddCoins(earnedCoins, true);
			deadMenu.OpenMenu();
			bonusMenu.CloseMenu();
			StopCoroutine(CheckAdState(amount));
			UnityAds.adIsFinished = false;
			AdMob.adIsFinished = false;
		} else if (AdMob.adIsShowing) {
			StartCoroutine(CheckAdState(amount));
		}
	}
}
