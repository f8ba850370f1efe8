/*
 * Shows the popup for an unlocked achievement. Start stores this object's transform in a static
 * field, so Start must run before any call. The static ShowAchievementUnlocked then fills the
 * badge and name from achievement i, plays the reward sound and runs the panel's animation.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementUnlocked : MonoBehaviour
{
    private static Transform achievementPanel;

    private void Start()
    {
        achievementPanel = transform;
    }

    public static void ShowAchievementUnlocked(int i)
    {
        // Stars count from one, so an achievement with 3 stars picks achievementStars[2].
        achievementPanel.Find("Badge").GetComponent<Image>().sprite = Initialization.data.sprites.achievementStars[Initialization.data.achievements[i].stars -1]; //Image Background
        achievementPanel.Find("Badge").Find("Image").GetComponent<Image>().sprite = Initialization.data.achievements[i].completed; //Image Badge
        achievementPanel.Find("Description").GetComponent<TextMeshProUGUI>().text = Initialization.data.achievements[i].name; //Name

        GameSounds.Play(Initialization.data.sounds.reward); //Play Sound

        achievementPanel.GetComponent<Animation>().Play("ShowAchievementUnlocked");
    }
}
