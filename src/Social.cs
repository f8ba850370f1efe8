/*
 * When the getSocialReward setting is on, shows a one-time reward badge on each of three social
 * buttons. It pays that reward the first time each link is opened. Claim state is kept in the
 * PlayerPrefs keys "FacebookReward", "TwitterReward" and "InstagramReward": 0 or missing means
 * unclaimed, and 1 means claimed. Each Open method calls Application.OpenURL and then GetReward,
 * which checks the flag, pays through Rewards.ShowReward, closes the badge and stores the claim.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Social : MonoBehaviour
{
    [Tooltip("Mark gameobject in Social/Facebook")]
    public GameObject facebookMark;

    [Tooltip("Mark gameobject in Social/Twitter")]
    public GameObject twitterMark;

    [Tooltip("Mark gameobject in Social/Instagram")]
    public GameObject instagramMark;

    private void Start()
    {
        if (Initialization.data.settings.getSocialReward)
        {
            if (PlayerPrefs.GetInt("FacebookReward") == 0)
            {
                // The amount goes into the text two levels below the mark (first child of the
                // first child), so the mark's hierarchy must keep that layout.
                facebookMark.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = Initialization.data.settings.socialRewardAmount.ToString();
                // OpenMark plays the grow clip directly and does not use the Mark component's own
                // pending flag.
                facebookMark.GetComponent<Mark>().OpenMark();
            }

            if (PlayerPrefs.GetInt("TwitterReward") == 0)
            {
                twitterMark.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = Initialization.data.settings.socialRewardAmount.ToString();
                twitterMark.GetComponent<Mark>().OpenMark();
            }

            if (PlayerPrefs.GetInt("InstagramReward") == 0)
            {
                instagramMark.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = Initialization.data.settings.socialRewardAmount.ToString();
                instagramMark.GetComponent<Mark>().OpenMark();
            }
        }
    }

    public void OpenFacebook()
    {
        Application.OpenURL(Initialization.data.settings.facebookLink);

        // The link opens whether or not a reward is due; GetReward alone makes that decision.
        GetReward(0);
    }

    public void OpenTwitter()
    {
        Application.OpenURL(Initialization.data.settings.twitterLink);

        GetReward(1);
    }

    public void OpenInstagram()
    {
        Application.OpenURL(Initialization.data.settings.instagramLink);

        GetReward(2);
    }

    private void GetReward(int n)
    {
        if (Initialization.data.settings.getSocialReward)
        {
            // 0 is Facebook, 1 is Twitter and 2 is Instagram; any other value does nothing.
            switch (n)
            {
                case 0:
                    if (PlayerPrefs.GetInt("FacebookReward") == 0)
                    {
                        // The stored flag is checked before paying, so opening the same link again
                        // pays nothing, even in a later session.
                        Rewards.ShowReward(Initialization.data.settings.socialRewardAmount);

                        // Shrinks the badge on the first claim so it does not stay visible.
                        facebookMark.GetComponent<Mark>().CloseMark();

                        // The flag is written only after the reward has been shown.
                        PlayerPrefs.SetInt("FacebookReward", 1);
                    }
                    break;
                case 1:
                    if (PlayerPrefs.GetInt("TwitterReward") == 0)
                    {
                        Rewards.ShowReward(Initialization.data.settings.socialRewardAmount);

                        twitterMark.GetComponent<Mark>().CloseMark();

                        PlayerPrefs.SetInt("TwitterReward", 1);
                    }
                    break;
                case 2:
                    if (PlayerPrefs.GetInt("InstagramReward") == 0)
                    {
                        Rewards.ShowReward(Initialization.data.settings.socialRewardAmount);

                        instagramMark.GetComponent<Mark>().CloseMark();

                        PlayerPrefs.SetInt("InstagramReward", 1);
                    }
                    break;
            }
        }
    }
}
