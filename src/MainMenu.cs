/*
 * Runs the vehicle picker on the main menu. Start loads every player prefab from Resources, spawns
 * the saved choice under traffic and keeps that prefab's PlayerController. BeforeCar and NextCar
 * step the index, and NewVehicle drives the old car out and spawns the next one. CheckPurchase
 * swaps the Buy and Play buttons and saves the choice only for an owned car. Buy charges the
 * wallet and marks the car purchased.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    [Tooltip("Exit in UI/Panels")]
    public ExitMenu exit;
    [Tooltip("Traffic in UI/Game")]
    public Transform traffic;
    [Tooltip("Play in UI/Menu/Main Menu/Play-Buy")]
    public GameObject play;
    [Tooltip("Buy in UI/Menu/Main Menu/Play-Buy")]
    public GameObject buy;

    /// <summary>
    /// While true, Update ignores Escape. Start resets it to false.
    /// </summary>
    public static bool openMenu; //Exit
    /// <summary>
    /// Coin count taken when a run begins. Play sets it, and it survives a restart.
    /// </summary>
    public static int startCoins;

    private static Transform mainMenu;
    private GameObject[] playerVehicles;
    private PlayerController player;
    private int selectedVehicle;

    private void Awake()
    {
        mainMenu = transform;
    }

    private void Start()
    {
        // Only a fresh start clears it. After a restart, the value noted at the start of the last
        // run stays.
        if(!StartMenu.restarted) startCoins = 0;

        openMenu = false;

        selectedVehicle = PlayerPrefs.GetInt("SelectedVehicle");
        playerVehicles = Resources.LoadAll<GameObject>("Game/Prefab/Player");
        Instantiate(playerVehicles[selectedVehicle], traffic);
        // player refers to the prefab's component, not to the spawned clone, so the cost is read
        // from the prefab.
        player = playerVehicles[selectedVehicle].transform.GetComponent<PlayerController>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !openMenu) //Exit Game(Android/WebGL/PC/Editor)
        {
            exit.OpenMenu();

            Tools.DisplayLog("<b>(Game)</b> Exit Game(Android/WebGL/PC/Editor).");
        }
    }

    public static void ActivateMark(string name)
    {
        // name must match a direct child of this menu that has a Mark child. The saved flag key is
        // that name followed by Mark.
        mainMenu.Find(name).Find("Mark").GetComponent<Animation>().Play("MarkGrow");
        PlayerPrefs.SetInt(name + "Mark", 1);
    }

    public void Play()
    {
        startCoins = Wallet.GetCoins();
    }

    public void Buy()
    {
        // Compares the cost on PlayerController.playerController with the wallet, and an equal
        // amount is enough.
        if (PlayerController.playerController.cost <= Wallet.GetCoins()) //You have enough money
        {
            PlayerPrefs.SetInt("PlayerVehicle" + selectedVehicle + "Purchased", 1); //Set buy state

            // Called after the flag is set, so it takes the owned branch: Play shows and the
            // selection is saved.
            CheckPurchase();

            Wallet.RemoveCoins(PlayerController.playerController.cost); //Remove money

            DisplayCar.NewCar(playerVehicles[selectedVehicle]);

            // Restores the colours that CheckPurchase blacked out while the car was locked.
            CarColors(Color.white);

            GameSounds.Play(Initialization.data.sounds.unlocked); //Play Sound

            // Drives the shown car out and spawns the same index again, now with its restored
            // colours.
            NewVehicle();
        }
    }

    public void BeforeCar()
    {
        //Isn't not ending drive in
        if (PlayerController.finishedDriveIn && selectedVehicle > 0)
        {
            // Runs only after the last drive-in has finished and while not on the first car.
            // NextCar mirrors this up to Length - 1.
            selectedVehicle -= 1;

            NewVehicle();
        }
    }

    public void NextCar()
    {
        //Isn't not ending drive in
        if (PlayerController.finishedDriveIn && selectedVehicle < playerVehicles.Length - 1)
        {
            selectedVehicle += 1;

            NewVehicle();
        }
    }

    private void NewVehicle()
    {
        // The outgoing car is told to drive out before player is pointed at the new prefab.
        player.DriveOut();
        player = playerVehicles[selectedVehicle].transform.GetComponent<PlayerController>(); //Set new cost
        CheckPurchase();

        Instantiate(playerVehicles[selectedVehicle], traffic); //Create new car
    }

    public void CheckPurchase()
    {
        //Car isn't purchased yet
        if (player.cost > 0 && PlayerPrefs.GetInt("PlayerVehicle" + selectedVehicle + "Purchased") == 0)
        {
            buy.transform.Find("Price").GetComponent<TextMeshProUGUI>().text = player.cost.ToString();

            buy.SetActive(true);
            play.SetActive(false);

            // Tints the prefab itself, so clones spawned later start black too.
            CarColors(Color.black);
        }
        else //Car is purchased
        {
            buy.SetActive(false);
            play.SetActive(true);

            // Only owned cars are saved as the selection, so a locked car shown in the picker is
            // not remembered.
            PlayerPrefs.SetInt("SelectedVehicle", selectedVehicle); //Set new selected vehicle number
        }
    }

    public void CarColors(Color col)
    {
        playerVehicles[selectedVehicle].transform.Find("Vehicle").Find("Body").GetComponent<Image>().color = col;
        playerVehicles[selectedVehicle].transform.Find("Vehicle").Find("Wheel LB").GetComponent<Image>().color = col;
        playerVehicles[selectedVehicle].transform.Find("Vehicle").Find("Wheel RB").GetComponent<Image>().color = col;
        playerVehicles[selectedVehicle].transform.Find("Vehicle").Find("Wheel RF").GetComponent<Image>().color = col;
    }
}
