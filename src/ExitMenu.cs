/*
 * Handles leaving the game: it shows a one-time rate prompt, with an optional reward mark, until
 * the player has answered it, and otherwise the plain exit menu.
 */
using UnityEngine;
using TMPro;

public class ExitMenu : MonoBehaviour
{
	[Tooltip("Rate Menu in UI/Panels/Exit")]
	public MenuState rateMenu;
	[Tooltip("Exit Menu in UI/Panels/Exit")]
	public MenuState exitMenu;
	[Tooltip("Mark in UI/Panels/Exit/Rate Menu/Window/Background/Rate")]
	public GameObject mark;

	public static int stars;

	public void OpenMenu () {
		stars = 4;
		
		if (Initialization.data.settings.rateActive && PlayerPrefs.GetInt("RateGame") == 0) {
			rateMenu.OpenMenu();
			if (Initialization.data.settings.getRateReward) {
				mark.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = Initialization.data.settings.rateRewardAmount.ToString();
				mark.GetComponent<Mark>().OpenMark();
			}
		} else {
			exitMenu.OpenMenu();
		}
    }

	public void RateGame() {
		// With minStars 4, a rating of 3 or more opens the store page; lower ratings go to the
		// exit menu instead.
		if (stars >= Initialization.data.settings.minStars-1) {
			Application.OpenURL("market://details?id=" + Initialization.data.settings.productName);
			if (Initialization.data.settings.getRateReward) {
				Rewards.ShowReward(Initialization.data.settings.rateRewardAmount);
				mark.GetComponent<Mark>().CloseMark();
			}
			rateMenu.CloseMenu();
		} else {
			exitMenu.OpenMenu();
			rateMenu.CloseMenu();
		}
		// Set on either path, so OpenMenu skips the rate prompt from then on.
		PlayerPrefs.SetInt("RateGame", 1);
	}
}
