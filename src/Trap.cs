/*
 * Moves one pooled trap down its lane like Traffic does, but at the player's full speed. It
 * crashes a player who stays on it without jumping or boosting. A boosting player pushes it aside
 * and scores trap challenges, and entering it while jumping scores jump achievements and
 * challenges. At the journey's end it deactivates and resets any push.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    private float journey;
    private bool playerEnter;
    private bool push;
    private Vector2 defStartPos, startPos, defEndPos, endPos;

    private void Start()
    {
        playerEnter = false;
        startPos = transform.localPosition;
        endPos = new Vector2(startPos.x * -1, startPos.y - 82);
        defStartPos = startPos;
        defEndPos = endPos;
    }

    private void FixedUpdate()
    {
        if (journey < 1f)
        {
            if (!push)
            {
                // The rate is staticSpeed times 0.1 per second, so at staticSpeed 1 the trip lasts
                // ten seconds.
                journey += Time.deltaTime * PlayerController.staticSpeed * 0.1f;
            }
            else
            {
                journey += Time.deltaTime * 5;
            }
            transform.localPosition = Vector2.Lerp(startPos, endPos, journey);
        }
        else
        {
            gameObject.SetActive(false);
            if (push)
            {
                startPos = defStartPos;
                endPos = defEndPos;
                push = false;
            }
            journey = 0f;
        }
    }

    /// <summary>
    /// Stay rather than Enter means a player who lands from a jump while still over the trap is
    /// caught on that physics step.
    /// </summary>
    void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            // playerEnter makes the crash fire only once per trap, and push keeps a knocked trap
            // from crashing anyone.
            if (!PlayerController.isJumping && !playerEnter && !push && PlayerController.roadLane == char.GetNumericValue(transform.parent.name[10]))
            {
                if (!PlayerController.boost)
                {
                    Flash.Show();
                    GameSounds.Play(Initialization.data.sounds.carCrash);
                    PlayerController.Crash();
                    playerEnter = true;
                }
                else
                {
                    startPos = transform.localPosition;
                    endPos = new Vector2(transform.localPosition.x - 105, transform.localPosition.y + 80);
                    journey = 0;
                    push = true;
                    Tools.ChallengeIncrease("I Hate Traps!");
                    Tools.ChallengeIncrease("Strong Mouse!");
                    Tools.ChallengeIncrease("Trap Killer!");
                }
                GameSounds.Play(Initialization.data.sounds.carCrash);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            // Counts only a jump that is already under way when the overlap begins.
            if (PlayerController.isJumping)
            {
                Tools.AchievementIncrease("Avoid Problems!");
                Tools.AchievementIncrease("Bouncy Bouncy!");
                Tools.AchievementIncrease("Like A Bunny!");
                Tools.ChallengeIncrease("You Better Jump!");
                Tools.ChallengeIncrease("Not Today!");
                Tools.ChallengeIncrease("Up And Down!");
            }
        }
    }
}
