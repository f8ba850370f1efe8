/*
 * Shows the panel for a completed challenge. Start keeps the second child as the window and this
 * transform as the panel, both in static fields. The static ShowChallengePanel copies the name,
 * description and image of challenge i into the window and plays the panel's grow animation.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChallengesCompleted : MonoBehaviour
{
    private static Transform window;
    private static Transform panel;

    private void Start()
    {
        window = transform.GetChild(1);
        panel = transform;
    }

    public static void ShowChallengePanel(int i)
    {
        window.Find("Background").Find("Name").GetComponent<TextMeshProUGUI>().text = Initialization.data.challenges[i].name; //Name of challenge
        window.Find("Background").Find("Description").GetComponent<TextMeshProUGUI>().text = Initialization.data.challenges[i].description; //Description of challenge
        window.Find("Image Background").Find("Image").GetComponent<Image>().sprite = Initialization.data.challenges[i].image; //Image of challenge

        panel.GetComponent<Animation>().Play("MenuGrow");
    }
}
