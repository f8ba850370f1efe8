/*
 * Spawns traffic, traps and pickups onto road lanes from pools built once at Start. Every prefab
 * under the Resources Traffic, Traps and Pickups folders is cloned, inactive, into each lane, and
 * spawning only activates those clones. The static Spawn coroutine fills lanes for one wave.
 * Passed, called when a vehicle reaches the Road trigger, starts a new wave on every second call
 * and raises speed in full-spawning mode. Static members reach the pools through spawnTraffic,
 * which holds the instance that ran Awake last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnTraffic : MonoBehaviour
{
    [Tooltip("Layer gameobjects in Top Environment")]
    public Transform[] roadLanes;
    /// <summary>
    /// One entry per lane holding that lane's pooled clones, indexed like the loaded prefab arrays.
    /// </summary>
    private struct RoadObjects
    {
        public Transform roadlane;
        public GameObject[] vehicles;
        public GameObject[] traps;
        public GameObject[] pickups;
    }
    public static int passed = 0;
    public static bool fullSpawning = false;
    /// <summary>
    /// Lets the static Spawn and Passed reach this instance's pools and run coroutines on it.
    /// </summary>
    private static SpawnTraffic spawnTraffic;
    private static GameObject[] traffic;
    private static GameObject[] traps;
    private static GameObject[] pickups;
    private RoadObjects[] roadObjects;
    private static bool spawnTrap;
    public static float increaseSpeed;
    private void Awake()
    {
        spawnTraffic = this;
    }
    private void Start()
    {
        // Static fields outlive scene reloads in Unity, so both are reset here for each new run.
        increaseSpeed = 0;
        fullSpawning = false;
        LoadObjects();
    }
    //Assigning objects from Resources to public variables...
    private void LoadObjects()
    {
        traffic = Resources.LoadAll<GameObject>("Game/Prefab/Traffic");
        traps = Resources.LoadAll<GameObject>("Game/Prefab/Traps");
        pickups = Resources.LoadAll<GameObject>("Game/Prefab/Pickups");
        // Deactivating the prefabs first makes every clone made below start inactive, so nothing
        // appears until Spawn or SpawnObject activates it.
        foreach (var obj in traffic) obj.SetActive(false);
        foreach (var obj in traps) obj.SetActive(false);
        foreach (var obj in pickups) obj.SetActive(false);
        InitializeObjects();
    }
    //Create a List that is shared with the (public static IEnumerator Spawn) object below.
    private void InitializeObjects()
    {
        // Spawn addresses lanes 0, 1 and 2 directly, so roadLanes needs at least three entries.
        roadObjects = new RoadObjects[roadLanes.Length];
        for (int i = 0; i < roadLanes.Length; i++)
        {
            // Writing through roadObjects[i] changes the struct stored in the array itself, not a
            // copy.
            roadObjects[i].roadlane = roadLanes[i];
            roadObjects[i].vehicles = new GameObject[traffic.Length];
            roadObjects[i].traps = new GameObject[traps.Length];
            roadObjects[i].pickups = new GameObject[pickups.Length];
            for (int j = 0; j < traffic.Length; j++)
                roadObjects[i].vehicles[j] = Instantiate(traffic[j], roadObjects[i].roadlane);
            for (int j = 0; j < traps.Length; j++)
                roadObjects[i].traps[j] = Instantiate(traps[j], roadObjects[i].roadlane);
            for (int j = 0; j < pickups.Length; j++)
                roadObjects[i].pickups[j] = Instantiate(pickups[j], roadObjects[i].roadlane);
        }
        // fullSpawning is false at this point, so the first wave puts vehicles only in lanes 0 and
        // 2.
        StartCoroutine(Spawn(fullSpawning));
    }
    /*
     * Start the "Spawn" asynchronous coroutine. First, load all the Road Lanes listed under TopEnvironment.
     * Load a random object from the above list of objects.
     */
    public static IEnumerator Spawn(bool spawn)
    {
        List<int> openLanes = null;
        if (spawn)
        {
            openLanes = new List<int> { 0, 1, 2 };

            // Integer Random.Range excludes 10, giving 0 to 9. Values 1 to 4 become pickup 1, a
            // 40% chance. Value 0 gives pickup 0, a 10% chance, and only when the player is not
            // boosting. Values 5 to 9 spawn nothing. The pickup's lane stays open, so a vehicle or
            // trap can share it. Pickups needs at least two prefabs.
            int pickupNumber = Random.Range(0, 10);
            if (pickupNumber < 5)
            {
                if (pickupNumber != 0) pickupNumber = 1;
                if ((pickupNumber == 0 && !PlayerController.boost) || pickupNumber == 1)
                {
                    int lane = Random.Range(0, openLanes.Count); 
                    GameObject obj = spawnTraffic.roadObjects[openLanes[lane]].pickups[pickupNumber];
                    if (!obj.activeInHierarchy)
                        obj.SetActive(true);
                }
            }
            yield return new WaitForSeconds(Random.Range(0.25f, 0.5f));
        }
        else
        {
            openLanes = new List<int> { 0, 2 };
        }
        // Each vehicle takes a lane and removes it from openLanes, so the two vehicles never share
        // one. In full mode one of lanes 0, 1 and 2 remains afterwards; otherwise lanes 0 and 2
        // are both used and the list ends empty.
        for (int i = 0; i < 2; i++)
        {
            yield return new WaitForSeconds(Random.Range(0f, 0.25f));
            int lane = Random.Range(0, openLanes.Count);
            spawnTraffic.SpawnObject(spawnTraffic.roadObjects[openLanes[lane]].vehicles);
            openLanes.RemoveAt(lane);
        }
        if (spawn)
        {
            // A 50% chance. Outside full mode the trap is forced off, which also keeps
            // openLanes[0] from being read on the empty list.
            spawnTrap = Random.Range(0, 2) == 0;
        }
        else
        {
            spawnTrap = false;
        }
        if (spawnTrap)
        {
            yield return new WaitForSeconds(Random.Range(0f, 0.25f));
            // The trap goes into the one lane left without a vehicle.
            spawnTraffic.SpawnObject(spawnTraffic.roadObjects[openLanes[0]].traps);
        }
    }
    private void SpawnObject(GameObject[] obj)
    {
        // Draws random indices until it activates an inactive clone. The loop ends once none are
        // inactive, so a fully active pool spawns nothing after one draw.
        int rand;
        do
        {
            rand = Random.Range(0, obj.Length);
            if (!obj[rand].activeInHierarchy)
            {
                obj[rand].SetActive(true);
                break;
            }
        } while (System.Array.Exists(obj, o => !o.activeInHierarchy));
    }
    public static void Passed()
    {
        if (!PlayerController.stopPlayer)
        {
            passed++;
            if (passed == 2) //After passing two roads, spawn two random vehicle, trap, pickups
            {
                // Spawn is static, so it runs on the instance's coroutine runner, where
                // StopAllCoroutines below can stop it.
                spawnTraffic.StartCoroutine(Spawn(fullSpawning));
                passed = 0;
                if (fullSpawning)
                {
                    Debug.Log("Passed fullSpawning");
                    // Each full wave adds 0.1 to the player's speed, which also speeds up Traffic,
                    // Trap and Wind journeys because they scale by staticSpeed.
                    PlayerController.staticSpeed += 0.1f;
                    increaseSpeed += 0.1f;
                    Score.Increase();
                }
            }
        }
        else
        {
            Debug.Log("spawnTraffic StopAllCoroutines");
            // Once the player is stopped, any wave still waiting between spawns is cancelled.
            spawnTraffic.StopAllCoroutines();
        }
    }
}
