/*
 * Fills a shared description window with the achievement whose list index equals this button's
 * position among its siblings. Progress comes from PlayerPrefs under the achievement's name, and
 * the definitions come from Initialization.data.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AchievementButton : MonoBehaviour
{
    [Tooltip("Window gameobject in Description Panel")]
    public Transform window;

    public void LoadAchievementPanel()
    {
        // The sibling index is used as the index into the achievements list, so the button order
        // must match the list order.
        var i = transform.GetSiblingIndex();

        LoadImages(i, window.Find("Badge"));

        // Shows stored progress over target, e.g. "3/10"; a missing key reads as 0.
        window.Find("Score").GetComponent<TextMeshProUGUI>().text = PlayerPrefs.GetInt(Initialization.data.achievements[i].name).ToString() + "/" + Initialization.data.achievements[i].scoreToReach;
        window.Find("Description").GetComponent<TextMeshProUGUI>().text = Initialization.data.achievements[i].description;
    }

    private void LoadImages(int i, Transform achievementImage)
    {
        // Stars are 1-based: one star picks the first sprite.
        achievementImage.GetComponent<Image>().sprite = Initialization.data.sprites.achievementStars[Initialization.data.achievements[i].stars - 1];

        // Below target shows the active sprite on the badge's first child; otherwise it shows the
        // completed sprite.
        if (PlayerPrefs.GetInt(Initialization.data.achievements[i].name) < Initialization.data.achievements[i].scoreToReach)
        {
            achievementImage.GetChild(0).GetComponent<Image>().sprite = Initialization.data.achievements[i].active;
        }
        else
        {
            achievementImage.GetChild(0).GetComponent<Image>().sprite = Initialization.data.achievements[i].completed;
        }
    }
}
