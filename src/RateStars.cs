/*
 * Fills a rating star while its sibling index is at most ExitMenu.stars. Pressing a star stores
 * its index, so pressing the third star (index 2) fills the first three.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateStars : MonoBehaviour
{
    public Sprite star;
    public Sprite starFill;

    public void Pressed()
    {
        ExitMenu.stars = transform.GetSiblingIndex();
    }

    private void Update()
    {
        if (transform.GetSiblingIndex() <= ExitMenu.stars)
        {
            transform.GetComponent<Image>().sprite = starFill;
        }
        else
        {
            transform.GetComponent<Image>().sprite = star;
        }
    }
}
