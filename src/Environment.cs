/*
 * Slides a scenery prop along a diagonal path and hides it at the end. When another object whose
 * name contains "Environment" leaves its trigger, it asks the SpawnEnvironment two levels up to
 * spawn a new prop on this prop's layer.
 */
using UnityEngine;

public class Environment : MonoBehaviour
{
    public bool large;
    SpawnEnvironment spawnEnvironment;
    float journey;
    Vector2 startPos, endPos;
    float lowerSpeed;

    void Start()
    {
        spawnEnvironment = transform.parent.parent.GetComponent<SpawnEnvironment>();

        startPos = transform.localPosition;

        // Large props travel farther, 106 units down instead of 82, at a rate of 0.077 instead of
        // 0.1 per unit of speed.
        if (large == true)
        {
            endPos = new Vector2(startPos.x * -1, startPos.y - 106);
            lowerSpeed = 0.077f;
        }
        else
        {
            endPos = new Vector2(startPos.x * -1, startPos.y - 82);
            lowerSpeed = 0.1f;
        }
    }

    void FixedUpdate()
    {
        if (journey < 1f)
        {
            journey += Time.deltaTime * PlayerController.staticSpeed * lowerSpeed;
            transform.localPosition = Vector2.Lerp(startPos, endPos, journey);
        }
        else
        {
            gameObject.SetActive(false);
            journey = 0;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if(col.gameObject.name.Contains("Environment") == true)
        {
            // The layer index is the digit at index 7 of the parent's name.
            spawnEnvironment.SpawnObjects((int)char.GetNumericValue(transform.parent.name[7]));
        }
    }
}
