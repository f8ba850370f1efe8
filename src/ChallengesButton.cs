/*
 * Records which challenge was pressed and fills a shared description window with its state sprite,
 * image, name and description. Initialization.data.challenges is indexed by the button's sibling
 * position.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChallengesButton : MonoBehaviour
{
    [Tooltip("Window gameobject in Description Panel")]
    public Transform window;

    public void Down()
    {
        // ChallengeIncrease counts progress only for the challenge at this index.
        Tools.challengeNumber = transform.GetSiblingIndex();
    }

    public void LoadChallengePanel()
    {
        var i = transform.GetSiblingIndex();

        // Tools.ChallengeCompleted stores 1 under the challenge name; any other value shows the
        // active sprite.
        if (PlayerPrefs.GetInt(Initialization.data.challenges[i].name) == 1)
        {
            window.Find("State").GetComponent<Image>().sprite = Initialization.data.sprites.challengeComplete;
        }
        else
        {
            window.Find("State").GetComponent<Image>().sprite = Initialization.data.sprites.challengeActive;
        }

        window.Find("Image").GetComponent<Image>().sprite = Initialization.data.challenges[i].image;
        window.Find("Name").GetComponent<TextMeshProUGUI>().text = Initialization.data.challenges[i].name;
        window.Find("Description").GetComponent<TextMeshProUGUI>().text = Initialization.data.challenges[i].description;
    }
}
