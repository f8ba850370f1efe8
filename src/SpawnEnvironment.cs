/*
 * Keeps a pool of scenery props for each layer. Start loads every prefab under the Environment
 * resources path, makes one inactive copy of each per layer and spawns one prop per layer. Later
 * spawns, requested by Environment props, reactivate a random inactive copy on that layer after a
 * short random delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnEnvironment : MonoBehaviour
{
    [Tooltip("Layer gameobjects in Top Environment")]
    public Transform[] layers;

    GameObject[] environments;
    /// <summary>
    /// Indexed by layer, then prefab, so props[j, i] is prefab i's copy under layers[j].
    /// </summary>
    GameObject[,] props;

    void Start()
    {
        environments = Resources.LoadAll<GameObject>("Game/Prefab/Environment");
        props = new GameObject[layers.Length, environments.Length];

        foreach (GameObject environment in environments)
        {
            // Deactivating the loaded prefabs makes every copy start inactive.
            environment.SetActive(false);
        }

        InitializeObjects();
    }

    public void InitializeObjects()
    {
        for(int j = 0; j < layers.Length; j++)
        {
            for(int i = 0; i < environments.Length; i++)
            {
                props[j, i] = Instantiate(environments[i], layers[j]);
            }

            SpawnObjects(j);
        }
    }

    public void SpawnObjects(int layer)
    {
        StartCoroutine(Spawn(layer));
    }

    IEnumerator Spawn(int layer)
    {
        yield return new WaitForSeconds(Random.Range(0f, 0.5f));

        int num;

        // Keeps drawing random copies until it hits an inactive one, then activates it.
        do
        {
            num = Random.Range(0, props.GetLength(1));

            if (props[layer, num].activeInHierarchy == false)
            {
                props[layer, num].SetActive(true);
                break;
            }
        } while (props[layer, num].activeInHierarchy == true);
    }
}
