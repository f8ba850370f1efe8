/*
 * Builds the achievements list by cloning the first child of the list, one row per entry in
 * Initialization.data.achievements, and sets each row's star frame and icon from saved progress.
 * Start sizes the list at 50 units per three achievements plus one row. LoadAchievementsMenu
 * clones and names rows only on its first call. Later calls only refresh the images of the
 * existing rows.
 */
using UnityEngine;

public class AchievementsMenu : MonoBehaviour
{
    [Tooltip("List gameobject in Achievements Menu/Window/Scroll Rect")]
    public Transform list;

    /// <summary>
    /// Set after the first load so that reopening the menu reuses the existing rows instead of
    /// cloning more.
    /// </summary>
    bool stopInstantiate;

    void Start()
    {
        Vector2 listSize = list.transform.GetComponent<RectTransform>().sizeDelta;
        // Integer division applies here: for example, 7 achievements give 7 / 3 + 1 = 3 rows,
        // which makes the list 150 tall.
        list.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(listSize.x, (Initialization.data.achievements.Count / 3 + 1) * 50);
        list.transform.GetComponent<RectTransform>().position = new Vector2(0, -(Initialization.data.achievements.Count / 3 + 1) * 50);
    }

    public void LoadAchievementsMenu()
    {
        if (Initialization.data.general.achievementsActive)
        {
            if (!stopInstantiate)
            {
                list.GetChild(0).name = Initialization.data.achievements[0].name;
            }

            LoadImages(0, list.GetChild(0));

            for (int i = 1; i < Initialization.data.achievements.Count; i++)
            {
                if (!stopInstantiate)
                {
                    Transform achievement = Instantiate(list.GetChild(0), list);
                    achievement.name = Initialization.data.achievements[i].name;
                }

                LoadImages(i, list.GetChild(i));
            }
            stopInstantiate = true;
        }
    }

    void LoadImages(int i, Transform achievement)
    {
        Transform frame = achievement.GetChild(0);

        // The stars value is used as a 1-based index, so 1 star selects element 0.
        frame.GetComponent<UnityEngine.UI.Image>().sprite = Initialization.data.sprites.achievementStars[Initialization.data.achievements[i].stars - 1];
        // Progress is read from PlayerPrefs under the achievement's name, and a missing key reads
        // as 0.
        if (PlayerPrefs.GetInt(Initialization.data.achievements[i].name) < Initialization.data.achievements[i].scoreToReach)
        {
            frame.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = Initialization.data.achievements[i].active;
        }
        else
        {
            frame.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = Initialization.data.achievements[i].completed;
        }
    }
}
