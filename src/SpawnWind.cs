/*
 * Builds one inactive clone of each prefab under Resources Game/Prefab/Winds. After that, every
 * two seconds or more, it activates up to two random idle clones after short random delays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnWind : MonoBehaviour
{
    private GameObject[] winds;
    private GameObject[] windGameObjects;

    private void Start()
    {
        winds = Resources.LoadAll<GameObject>("Game/Prefab/Winds");
        windGameObjects = new GameObject[winds.Length];
        for (int i = 0; i < winds.Length; i++)
        {
            winds[i].SetActive(false);
            windGameObjects[i] = Instantiate(winds[i], transform);
        }
        StartCoroutine(StartSpawning());
    }

    IEnumerator StartSpawning()
    {
        yield return new WaitForSeconds(2);
        // Integer Range excludes 3, so there are 0 to 2 picks. A pick that is already active is
        // skipped, not redrawn. At least one wind prefab is needed whenever amount is above zero.
        int amount = Random.Range(0, 3);
        for (int i = 0; i < amount;i++)
        {
            int wind = Random.Range(0, winds.Length);
            if(!windGameObjects[wind].activeInHierarchy)
            {
                yield return new WaitForSeconds(Random.Range(0f, 1.5f));
                windGameObjects[wind].SetActive(true);
            }
        }
        // Starts a fresh copy of this coroutine instead of looping; the current one then ends.
        StartCoroutine(StartSpawning());
    }
}
