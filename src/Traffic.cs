/*
 * Moves one pooled traffic vehicle diagonally across its lane using a journey value from 0 to 1,
 * and handles its collisions. Hitting a player who is not boosting stops play through
 * PlayerController.Crash. Hitting a boosting player knocks the vehicle aside in a fast journey and
 * raises challenge and achievement counters. Reaching the Road trigger reports to
 * SpawnTraffic.Passed. At the end of a journey the vehicle deactivates and resets so the pool can
 * reuse it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Traffic : MonoBehaviour
{
    [Tooltip("Traffic vehicle speed")]
    [Range(0.5f, 2f)] public float speed;
    [Tooltip("Crashed vehicle image")]
    public Sprite crashed;
    private Sprite normal;
    private Transform body;
    private GameObject smokes;
    private bool push;
    private float journey;
    private Vector2 defStartPos, startPos, defEndPos, endPos;

    private void Start()
    {
        startPos = transform.localPosition;
        // Mirrors x and drops y by 82: a start of (-50, 40) gives an end of (50, -42).
        endPos = new Vector2(startPos.x * -1, startPos.y-82);
        defStartPos = startPos;
        defEndPos = endPos;
        body = transform.Find("Vehicle").Find("Body");
        smokes = transform.Find("Vehicle").Find("Smokes").gameObject;
        // Kept so the normal look can be restored after a push.
        normal = body.GetComponent<Image>().sprite;
    }

    private void FixedUpdate()
    {
        if (!Pause.pauseGame)
        {
            if (journey < 1f)
            {
                if (!push)
                {
                    // The vehicle moves at the player's speed minus its own. With staticSpeed 1.5
                    // and speed 0.5, journey grows 0.1 per second, so the trip takes ten seconds.
                    // If staticSpeed is not above speed, journey stops or shrinks, and Lerp's
                    // clamping holds the vehicle at startPos below 0.
                    journey += Time.deltaTime * (PlayerController.staticSpeed - speed) * 0.1f;
                }
                else
                {
                    // A push always takes 0.2 seconds, whatever the speed.
                    journey += Time.deltaTime * 5;
                }
                transform.localPosition = Vector2.Lerp(startPos, endPos, journey);
            }
            else      //When the Traffic completes walking the road lane, disable the object and load up another one from the spawner...
            {
                gameObject.SetActive(false);
                // Only a pushed vehicle has a changed path and look, and these are restored before
                // reuse.
                if(push)
                {
                    startPos = defStartPos;
                    endPos = defEndPos;
                    push = false;
                    body.GetComponent<Animation>().Play("Idle");
                    body.GetComponent<Image>().sprite = normal;
                    smokes.SetActive(false);
                }
                journey = 0f;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // The eleventh character of the parent's name is read as a digit and compared with the
        // player's lane. A parent name shorter than eleven characters throws, and a non-digit
        // gives -1.
        if (col.gameObject.tag == "Player" && PlayerController.roadLane == char.GetNumericValue(transform.parent.name[10]))
        {
            if (!PlayerController.boost)
            { 
                Flash.Show();
                speed = 0;
                PlayerController.Crash(); //If player is in boost mode or not, play crashed animation and sound. In addtion, stop the Traffic's and the player's journey...
            }
            else
            {
                startPos = transform.localPosition;
                // Knocked 105 left and 80 up from where it was hit, with a new journey starting
                // there.
                endPos = new Vector2(transform.localPosition.x - 105, transform.localPosition.y + 80);
                journey = 0;
                push = true;
                Tools.ChallengeIncrease("Clean Your Way!");
                Tools.ChallengeIncrease("Nobody Can Stop Me!");
                Tools.ChallengeIncrease("Leave No One Alive!");
                Tools.AchievementIncrease("Watch Out!");
                Tools.AchievementIncrease("Driving Like A Maniac!");
                Tools.AchievementIncrease("Terminator!");
            }
            body.GetComponent<Animation>().Stop("Idle");
            body.GetComponent<Image>().sprite = crashed;
            smokes.SetActive(true);
            GameSounds.Play(Initialization.data.sounds.carCrash);
        }
        if (col.gameObject.name == "Road")
        {
            SpawnTraffic.Passed();
            // Range(0, 20) yields 0 to 19, so the honk plays on about one Road hit in twenty.
            if (Random.Range(0, 20) == 0)
            {
                GameSounds.Play(Initialization.data.sounds.carHonk);
            }
        }
    }
}
