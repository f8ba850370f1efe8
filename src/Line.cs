/*
 * Scrolls a road marking along a diagonal path and snaps it back to the start each time journey
 * reaches 1, so it repeats without ever hiding.
 */
using UnityEngine;

public class Line : MonoBehaviour
{
    float journey;
    /// <summary>
    /// Shared by all Line instances: the first one whose world x reaches 0.21 or less activates its
    /// parent's second child, and the cleared flag then stops the rest.
    /// </summary>
    static bool first;
    Vector2 startPos, endPos;

    void Start()
    {
        // Each instance resets the shared flag in its own Start.
        first = true;
        journey = 0;

        startPos = transform.localPosition;
        endPos = new Vector2(startPos.x * -1, startPos.y - 125.36f);
    }
    
    void FixedUpdate()
    {
        if(first == true)
        {
            if(transform.position.x <= 0.21f)
            {
                transform.parent.GetChild(1).gameObject.SetActive(true);
                first = false;
            }
        }

        if (journey < 1f)
        {
            journey += Time.deltaTime * PlayerController.staticSpeed * 0.065f;
            transform.localPosition = Vector2.Lerp(startPos, endPos, journey);
        }
        else
        {
            journey = 0;
        }
    }
}
