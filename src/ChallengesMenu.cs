/*
 * Builds the challenge list by cloning the first row once per challenge and filling in each row's
 * image, name and state icon. A challenge is complete when its PlayerPrefs value is 1. If it
 * grants a reward that is not yet claimed, its State button is enabled. Reward claims the reward
 * for Tools.challengeNumber, saves the claimed flag and redraws that row. StartChallenge turns on
 * challenge mode and calls Highscore.UpdateText.
 */
using TMPro;
using UnityEngine;

public class ChallengesMenu : MonoBehaviour
{
    [Tooltip("List gameobject in Challenges Menu/Window/Scroll Rect")]
    public Transform list;
    [Tooltip("Reward gameobject in Panels")]
    public GameObject reward;

    void Start()
    {
        Vector2 listSize = list.transform.GetComponent<RectTransform>().sizeDelta;
        // The list gets 40 units per challenge plus one extra row: for example, 5 challenges give
        // a height of 240.
        list.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(listSize.x, (Initialization.data.challenges.Count + 1) * 40);
        list.transform.GetComponent<RectTransform>().localPosition = new Vector2(0, -(Initialization.data.challenges.Count + 1) * 40);

        LoadData();
    }

    void LoadData()
    {
        if (Initialization.data.general.challengesActive)
        {
            list.GetChild(0).name = Initialization.data.challenges[0].name;
            for (int i = 1; i < Initialization.data.challenges.Count; i++)
            {
                Transform challenge = Instantiate(list.GetChild(0), list);
                challenge.name = Initialization.data.challenges[i].name;

                LoadInformation(i,list.GetChild(i));
            }
            // Row 0 is the clone template and is filled only after the loop has copied it.
            LoadInformation(0, list.GetChild(0));
        }
    }

    void LoadInformation(int i, Transform challenge)
    {
        challenge.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite = Initialization.data.challenges[i].image;
        challenge.Find("Name").GetComponent<TextMeshProUGUI>().text = Initialization.data.challenges[i].name;
        // Each row starts with the active sprite, and only completed challenges replace it below.
        challenge.Find("State").GetComponent<UnityEngine.UI.Image>().sprite = Initialization.data.sprites.challengeActive;

        if (PlayerPrefs.GetInt(Initialization.data.challenges[i].name) == 1)
        {
            Transform state = challenge.Find("State");

            // The reward is claimed when the key made of the name plus "Reward" holds 1.
            if (Initialization.data.challenges[i].giveReward && PlayerPrefs.GetInt(Initialization.data.challenges[i].name + "Reward") != 1)
            {
                state.GetComponent<UnityEngine.UI.Image>().sprite = Initialization.data.sprites.challengeReward;
                state.GetComponent<UnityEngine.UI.Button>().enabled = true;
            }
            else
            {
                state.GetComponent<UnityEngine.UI.Image>().sprite = Initialization.data.sprites.challengeComplete;
                state.GetComponent<UnityEngine.UI.Button>().enabled = false;
            }
        }
    }

    public void Reward()
    {
        // This index also selects the list row, so the row order must match the order of the
        // challenge data.
        int challenge = Tools.challengeNumber;
        Rewards.ShowReward(Initialization.data.challenges[challenge].reward);
        // The flag is saved before the redraw, so LoadInformation then shows the complete sprite
        // and disables the button.
        PlayerPrefs.SetInt(Initialization.data.challenges[challenge].name + "Reward", 1);

        LoadInformation(challenge, list.GetChild(challenge));
    }

    public void StartChallenge()
    {
        Tools.challengeMode = true;
        Highscore.UpdateText();
    }
}
