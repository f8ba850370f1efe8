/*
 * Shows a reward window and pays it out. Both ShowReward forms set the text, play the reward sound
 * and open the menu, but only the int form marks a coin reward. GetReward then adds the coins with
 * the counting animation. If StartMenu.startGame was set, it also runs the start animation once
 * and clears the flag.
 */
using TMPro;
using UnityEngine;

public class Rewards : MonoBehaviour
{
    private static bool coinReward;
    private static int reward;
    private static TextMeshProUGUI rewardUI;
    private static MenuState rewardMenu;

    private void Start()
    {
        rewardMenu = this.gameObject.GetComponent<MenuState>();
        rewardUI = transform.Find("Window").Find("Background").Find("Reward").GetComponent<TextMeshProUGUI>();
    }

    public static void ShowReward(int rewardAmount)
    {
        coinReward = true;
        reward = rewardAmount;
        rewardUI.text = "You got: " + reward;

        GameSounds.Play(Initialization.data.sounds.reward);

        rewardMenu.OpenMenu();
    }

    public static void ShowReward(string reward)
    {
        // A text reward pays nothing, because GetReward skips it while coinReward is false.
        coinReward = false;
        rewardUI.text = reward;

        GameSounds.Play(Initialization.data.sounds.reward);

        rewardMenu.OpenMenu();
    }

    public void GetReward()
    {
        if (coinReward)
        {
            Wallet.AddCoins(reward, true);
            if(StartMenu.startGame)
            {
                ScreenChanger.ToStartAnim();
                StartMenu.startGame = false;
            }
        }
    }
}
