/*
 * Moves a wind effect once across the screen from a random height, then puts it back at its start
 * and deactivates it so SpawnWind can reuse it.
 */
using UnityEngine;

public class Wind : MonoBehaviour
{
    private float journey;
    private Vector2 startPos, endPos;

    private void OnEnable()
    {
        journey = 0f;
        // Runs on each activation and picks a new y between -100 and 100 while keeping x.
        // Resetting to startPos before deactivating keeps that x the same on every reuse.
        startPos = new Vector2(transform.localPosition.x, Random.Range(-100f, 100f));
        endPos = new Vector2(startPos.x * -1, startPos.y - 82);
    }

    private void FixedUpdate()
    {
        if (journey < 1f)
        {
            // The 0.2 factor makes wind cross twice as fast as a Trap at the same staticSpeed.
            journey += Time.deltaTime * PlayerController.staticSpeed * 0.2f;
            transform.localPosition = Vector2.Lerp(startPos, endPos, journey);
        }
        else
        {
            transform.localPosition = startPos;
            gameObject.SetActive(false);
            journey = 0f;
        }
    }
}
