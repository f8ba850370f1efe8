/*
 * Moves a coin along the same mirrored diagonal path as the boost pickup. When the grounded player
 * touches it in the coin's lane, it adds one coin and counts three challenges. The object hides
 * itself when journey reaches 1 and resets journey and playerEnter so it can be reused.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    float journey;
    bool playerEnter;
    Vector2 startPos, endPos;

    void Start()
    {
        journey = 0;
        playerEnter = false;

        startPos = transform.localPosition;
        endPos = new Vector2(startPos.x * -1, startPos.y - 82);
    }

    void FixedUpdate()
    {
        if (journey < 1f)
        {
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
            // The check repeats every frame while the trigger stays overlapped, so a coin skipped
            // during a jump is still collected on landing.
            if (PlayerController.isJumping == false)
            {
                if (playerEnter == false)
                {
                    if (PlayerController.roadLane == char.GetNumericValue(transform.parent.name[10]))
                    {
                        Wallet.AddCoins(1, false);
                        GameSounds.Play(Initialization.data.sounds.pickup);
                        // Setting journey near 1 ends the trip within a step or two, which hides
                        // the coin after collection.
                        journey = 0.99F;
                        playerEnter = true;

                        Tools.ChallengeIncrease("My Money!");
                        Tools.ChallengeIncrease("Money Maker!");
                        Tools.ChallengeIncrease("Each Penny Counts!");
                    }
                }
            }
        }
    }
}
