/*
 * Steps through a short tutorial. Next plays the circle-shrink clip, and Change advances n: on the
 * first call it plays the jump demo and regrows the circle, and on the second it loads the "Food
 * Rush" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour
{
    private int n;

    public Animation anim;

    private void Start()
    {
        // n counts completed steps and drives the switch in Change.
        n = 0;
    }

    public void Next()
    {
        anim.Play("CircleShrink");
    }

    public void Change()
    {
        switch (n)
        {
            case 0:
                anim.Play("Jumping");
                GetComponent<Animation>().Play("CircleGrow");
                n++;
                break;
            case 1:
                SceneManager.LoadScene("Food Rush");
                break;
        }
    }
}
