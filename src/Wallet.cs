/*
 * Holds the coin count, saves it in PlayerPrefs under Wallet and shows it on a label. Start loads
 * the saved total, so it must run before other code reads coins. AddCoins saves the new total at
 * once, then either sets the label or counts it up in a coroutine run on the instance kept by
 * Awake. RemoveCoins subtracts only when enough coins are held.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class Wallet : MonoBehaviour
{
    private static TextMeshProUGUI coinsUI;
    private static int coins;
    private static Animation anim;

    private static Wallet wallet;

    private void Awake()
    {
        wallet = this;
    }

    private void Start()
    {
        anim = gameObject.GetComponent<Animation>();

        coinsUI = transform.GetComponent<TextMeshProUGUI>();
        coins = PlayerPrefs.GetInt("Wallet");
        coinsUI.text = coins.ToString();
    }

    public static void AddCoins(int n, bool animation)
    {
        // Kept so the animation counts up from the old total.
        int startCoins = coins;
        coins += n;
        PlayerPrefs.SetInt("Wallet", coins);

        if (animation) //Display One by One
        {
            wallet.StartCoroutine(DisplayCoins(startCoins, coins));
        }
        else coinsUI.text = coins.ToString();

        Tools.AchievementIncrease("My First Earnings!", n);
        Tools.AchievementIncrease("Getting Richer!", n);
        Tools.AchievementIncrease("I'm Rich!", n);

        Tools.DisplayLog("<b>(Wallet)</b> Coins added: " + n + " Total: " + coins);
    }

    private static IEnumerator DisplayCoins(int startCoins, int endCoins)
    {
        float time = 0.5f;
        int coins = startCoins;

        anim.Play("StartAddCoins");

        // The full count takes about half a second, since each step waits 0.5 divided by the
        // difference. Above 200 coins it jumps by 5 until it is within 5 of the end. For 0 to 10,
        // eleven ticks of 0.05 s show 0 through 10.
        while (coins <= endCoins)
        {
            if (endCoins - startCoins > 200 && coins < endCoins - 5) coinsUI.text = (coins += 5).ToString();
            else coinsUI.text = (coins++).ToString();

            // Mathf.Max keeps the divisor at least 1, so adding zero coins does not divide by
            // zero.
            yield return new WaitForSeconds(time / Mathf.Max(1, endCoins - startCoins));
        }

        anim.Play("StopAddCoins");
    }

    public static void RemoveCoins(int n)
    {
        // With too few coins, the total stays unchanged and the method only logs.
        if (coins >= n) //There are enough coins
        {
            coins -= n;
            PlayerPrefs.SetInt("Wallet", coins);
            coinsUI.text = coins.ToString();

            Tools.DisplayLog("<b>(Wallet)</b> Coins removed: " + n + " Total: " + coins);
        }
        else Tools.DisplayLog("<b>(Wallet)</b> Not enough money in player wallet.");
    }

    public static int GetCoins()
    {
        return coins;
    }
}
