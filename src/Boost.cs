/*
 * Moves a boost pickup along a diagonal path and speeds the player up once when the grounded
 * player touches it in the matching lane. FixedUpdate advances journey from 0 to 1 at a rate tied
 * to PlayerController.staticSpeed. At the end it hides the object and resets its state, so a
 * reactivated pickup travels again from the same start.
 */
using UnityEngine;

public class Boost : MonoBehaviour
{
    float journey;
    bool playerEnter;
    Vector2 startPos, endPos;

    void Start()
    {
        journey = 0;
        playerEnter = false;

        startPos = transform.localPosition;
        // The path mirrors x and drops 82 units, so a start of (30, 40) ends at (-30, -42).
        endPos = new Vector2(startPos.x * -1, startPos.y - 82);
    }

    void FixedUpdate()
    {
        if (journey < 1f)
        {
            // With staticSpeed 10 each step adds deltaTime, so the trip takes about one second.
            journey += Time.deltaTime * PlayerController.staticSpeed * 0.1f;
            transform.localPosition = Vector2.Lerp(startPos, endPos, journey);
        }
        else
        {
            gameObject.SetActive(false);
            journey = 0;
            playerEnter = false;
        }
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            if (PlayerController.isJumping == false)
            {
                if (playerEnter == false)
                {
                    // The lane comes from the digit at index 10 of the parent's name, so that name
                    // must hold at least 11 characters.
                    if (PlayerController.roadLane == char.GetNumericValue(transform.parent.name[10]))
                    {
                        PlayerController.BoostSpeed(10);
                        GameSounds.Play(Initialization.data.sounds.carBoost);
                        // Setting journey to 0.99 lets the next steps finish the trip and hide the
                        // pickup. playerEnter blocks a second collection while the trigger stays
                        // overlapped.
                        journey = 0.99F;
                        playerEnter = true;

                        Tools.AchievementIncrease("My First Boost!");
                        Tools.AchievementIncrease("Gotta Go Fast!");
                        Tools.AchievementIncrease("Faster Than Light!");
                        Tools.ChallengeIncrease("Late To Work!");
                        Tools.ChallengeIncrease("Speeding Ticket!");
                        Tools.ChallengeIncrease("Racing Soul!");
                    }
                }
            }
        }
    }
}
