/*
 * Drives the player's car. It reads single-touch swipes and taps to switch between lanes 0 to 2 or
 * to jump. It also holds the game's shared motion state in static fields that other scripts read,
 * such as staticSpeed for scrolling and roadLane and isJumping for pickups. Static methods act on
 * the one instance stored in playerController by Start. EnableControls must run before input is
 * read; it calls ResetSpeed, which sets staticSpeed from the base speed plus
 * SpawnTraffic.increaseSpeed, and Boost, Crash and StopSpeed change it after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public float speed = 10;
    public int cost;
    public Sprite crashed;
    float switchSpeed = 10;
    Animation anim, shadowAnim, windAnim;
    ParticleSystem fumeParticles;
    bool enableControls;
    float journey;
    Vector2 startPos, endPos;
    Vector3 fp;
    Vector3 lp;
    float dragDistance;
    public static int roadLane;
    public static bool stopPlayer, boost;
    public static float staticSpeed, staticSwitchSpeed;
    public static bool isJumping, finishedDriveIn;

    public static PlayerController playerController;

    void Awake()
    {
        // Only a vehicle under an object named "Traffic" keeps this script and its animation
        // enabled.
        if(transform.parent.name != "Traffic")
        {
            GetComponent<PlayerController>().enabled = false;
            GetComponent<Animation>().enabled = false;
        }
    }

    void Start()
    {
        playerController = this;

        anim = GetComponent<Animation>();
        shadowAnim = transform.Find("Square-Shadow").GetComponent<Animation>();
        windAnim = transform.Find("Winds").GetComponent<Animation>();
        fumeParticles = transform.Find("Vehicle").Find("Fumes").GetComponent<ParticleSystem>();
        // Screen.height is an int, so this is integer division: a 1920 pixel screen gives a
        // threshold of 19.
        dragDistance = Screen.height / 100;
        finishedDriveIn = false;
        boost = false;
        Pause.pauseGame = false;
        stopPlayer = false;
        isJumping = false;
        enableControls = false;
        roadLane = 1;
        // A journey of 1 means no lane switch is in progress, so input is read from the first
        // frame controls are on.
        journey = 1;

        // The sibling index follows the lane, so the car's draw order among its siblings matches
        // its lane.
        transform.SetSiblingIndex(roadLane + 1);
        staticSpeed = speed;
        endPos = transform.localPosition;
    }

    void Update()
    {
        if(stopPlayer == false && enableControls == true)
        {
            // A lane switch in progress blocks new input; with staticSwitchSpeed 10 it lasts about
            // a tenth of a second.
            if (journey < 1F)
            {
                journey += Time.deltaTime * staticSwitchSpeed;
                transform.localPosition = Vector2.Lerp(startPos, endPos, journey);
            }
            else
            {
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);

                    if (touch.phase == TouchPhase.Began)
                    {
                        fp = touch.position;
                        lp = touch.position;
                    }
                    else if (touch.phase == TouchPhase.Moved)
                    {
                        lp = touch.position;
                    }
                    else if (touch.phase == TouchPhase.Ended)
                    {
                        lp = touch.position;

                        // A move beyond dragDistance on either axis counts as a swipe; anything
                        // shorter is a tap.
                        if (Mathf.Abs(lp.x - fp.x) > dragDistance || Mathf.Abs(lp.y - fp.y) > dragDistance)  //check if swipe or tap
                        {
                            if (Mathf.Abs(lp.x - fp.x) < Mathf.Abs(lp.y - fp.y))   //check if vertical or horizontal swipe
                            {
                                if (lp.y > fp.y)  //Up swipe
                                {
                                    // Lane 0 is the top lane, so an up swipe is ignored there, and
                                    // a down swipe is ignored in lane 2.
                                    if (roadLane > 0)
                                    {
                                        Up();
                                    }
                                }
                                else if (lp.y < fp.y)  //Down swipe
                                {
                                    if (roadLane < 2)
                                    {
                                        Down();
                                    }
                                }
                            }
                            else  //Horizontal
                            {
                                // A left swipe does nothing.
                                if (lp.x > fp.x)  //Right swipe
                                {
                                    if (isJumping == false)
                                    {
                                        Jump();
                                    }
                                }
                            }
                        }
                        else if(isJumping == false)//Tap or hold
                        {
                            Jump();
                        }
                    }
                }
            }
            // Applied every frame once the switch ends, after Up or Down has already changed
            // roadLane.
            if (journey >= 1f)
            {
                transform.SetSiblingIndex(roadLane + 1);
            }
        }
    }

    void Up()
    {
        startPos = transform.localPosition;
        // Lanes are 45 units apart, and the lerp in Update moves the car from startPos to endPos.
        endPos = new Vector2(startPos.x, startPos.y + 45);
        journey = 0;
        GameSounds.Play(Initialization.data.sounds.carSwitchLane);
        roadLane--;
    }

    void Down()
    {
        startPos = transform.localPosition;
        endPos = new Vector2(startPos.x, startPos.y - 45);
        journey = 0;
        GameSounds.Play(Initialization.data.sounds.carSwitchLane);
        roadLane++;
    }

    void Jump()
    {
        // isJumping isn't set here; StartJump and EndJump set it.
        anim.Play("Jump");
        shadowAnim.Play("ShadowJump");
        GameSounds.Play(Initialization.data.sounds.carJump);
    }

    /// <summary>
    /// Uses world position, unlike the lane moves, which use local position.
    /// </summary>
    public static void ResetPosition()
    {
        playerController.transform.position = new Vector2(0, 0);
    }

    public static void EnableControls()
    {
        playerController.enableControls = true;
        playerController.ResetSpeed();
    }

    public void StartJump()
    {
        isJumping = true;
    }

    public void EndJump()
    {
        isJumping = false;
    }

    public void ResetSpeed()
    {
        staticSpeed = speed + SpawnTraffic.increaseSpeed;
        staticSwitchSpeed = switchSpeed;

        // Undoes StopSpeed, which disables the animation and sets stopPlayer.
        if(stopPlayer == true || playerController.anim.enabled == false)
        {
            stopPlayer = false;
            playerController.anim.enabled = true;
        }
    }

    public static void BoostSpeed(float amount)
    {
        // Runs on the instance so that StopAllCoroutines in Crash and StopSpeed can end it.
        playerController.StartCoroutine(Boost(amount));
    }

    /// <summary>
    /// Raises staticSpeed by amount in ten steps, holds for three seconds, then lowers it in ten
    /// steps. With amount 10 each step adds 1, peaking 10 above the start and returning to it.
    /// boost stays true until half a second after the ramp down.
    /// </summary>
    static IEnumerator Boost(float amount)
    {
        boost = true;

        playerController.fumeParticles.Play();
        playerController.StartCoroutine(playerController.BlowWind());

        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds(0.01f);
            staticSpeed += amount * 0.1f;
        }

        yield return new WaitForSeconds(3);

        playerController.fumeParticles.Stop();

        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds(0.05f);
            staticSpeed -= amount * 0.1f;
        }

        yield return new WaitForSeconds(0.5f);

        boost = false;
    }

    IEnumerator BlowWind()
    {
        // Replays the wind animation, starting each pass 0.2 seconds before the last one ends,
        // until the fumes stop at the end of the boost hold.
        while(fumeParticles.isPlaying == true)
        {
            windAnim.Play("Winds");
            yield return new WaitForSeconds(windAnim["Winds"].length - 0.2f);
        }

        windAnim.Stop("Winds");
    }

    public static void Crash()
    {
        // Ends a boost still running, as StopSpeed does, so staticSpeed stays zero.
        playerController.StopAllCoroutines();
        playerController.fumeParticles.Stop();
        staticSpeed = 0;
        staticSwitchSpeed = 0;
        stopPlayer = true;

        var body = playerController.transform.Find("Vehicle").Find("Body");
        body.GetComponent<Image>().sprite = playerController.crashed;
        playerController.transform.Find("Vehicle").Find("Smokes").gameObject.SetActive(true);

        body.GetComponent<Animation>().Stop("Idle");

        if (SettingsMenu.isVibration == true)
        {
            Handheld.Vibrate();
        }

        // Playing, sampling and stopping the Jump clips poses the car and its shadow at the start
        // of those clips, instead of wherever a jump left them.
        playerController.anim.Stop("Jump");
        playerController.anim.Play("Jump");
        playerController.anim.Sample();
        playerController.anim.Stop("Jump");

        playerController.shadowAnim.Stop("ShadowJump");
        playerController.shadowAnim.Play("ShadowJump");
        playerController.shadowAnim.Sample();
        playerController.shadowAnim.Stop("ShadowJump");

        Game.Dead();
    }

    /// <summary>
    /// Stops the car without the crash visuals: it ends any boost, zeroes both speeds and disables
    /// the animation. ResetSpeed reverses this.
    /// </summary>
    public static void StopSpeed()
    {
        playerController.StopAllCoroutines();
        playerController.fumeParticles.Stop();
        boost = false;
        staticSpeed = 0;
        staticSwitchSpeed = 0;
        stopPlayer = true;
        playerController.anim.enabled = false;
    }

    public void DriveOut()
    {
        playerController.anim.Play("DriveOut");
    }

    public void Finished()
    {
        finishedDriveIn = true;
    }

    public void DestroyVehicle()
    {
        Destroy(gameObject);
    }
}
