/*
 * Checks the run itself: browsing and buying vehicles from the main menu, starting a run, changing
 * lanes and jumping with swipes and taps, and scenery scrolling in step with the car's speed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : GameTest
{
    [Fact]
    public void VehiclesCanBeBrowsedAndBought()
    {
        // 200 coins buys the 150-coin car and leaves 50, which is too little for the next one.
        Returning(() => PlayerPrefs.SetInt("Wallet", 200));
        host.Click("UI/Menu/Main Menu", "NextCar");
        Assert.False(Find("UI/Menu/Main Menu/Play-Buy/Buy").activeSelf);
        // The test waits 1.2 s between car switches and checks the Buy button only after the
        // second NextCar.
        host.Wait(1.2f);
        host.Click("UI/Menu/Main Menu", "NextCar");
        Assert.True(Find("UI/Menu/Main Menu/Play-Buy/Buy").activeSelf);
        Assert.False(Find("UI/Menu/Main Menu/Play-Buy/Play").activeSelf);
        Assert.Equal("150", Text("UI/Menu/Main Menu/Play-Buy/Buy/Price"));
        host.Wait(0.1f);
        // Before purchase the car's body is tinted black; after buying, the display car's body is
        // white and slides in.
        Assert.Equal(Color.black, Find("UI/Game/Traffic/Car 2(Clone)/Vehicle/Body").GetComponent<Image>().color);

        host.Click("UI/Menu/Main Menu", "Buy");
        Assert.Equal(50, Wallet.GetCoins());
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerVehicle1Purchased"));
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedVehicle"));
        Assert.Equal(Color.white, Find("UI/Menu/Display Car/Car 2(Clone)/Vehicle/Body").GetComponent<Image>().color);
        Assert.Equal("DisplayCarIn", Clip("UI/Menu/Display Car"));

        // The next car costs more than the 50 coins left, so Buy changes nothing and its purchase
        // flag stays 0; going back shows Play for the owned car.
        host.Wait(1.2f);
        host.Click("UI/Menu/Main Menu", "NextCar");
        host.Click("UI/Menu/Main Menu", "Buy");
        Assert.Equal(50, Wallet.GetCoins());
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerVehicle2Purchased"));
        host.Wait(1.2f);
        host.Click("UI/Menu/Main Menu", "BeforeCar");
        Assert.True(Find("UI/Menu/Main Menu/Play-Buy/Play").activeSelf);
    }

    [Fact]
    public void RunStartsAndSwipesChangeLanesWithinTheRoad()
    {
        Returning();
        QuietRoad();
        StartRun();
        Assert.True(Find("UI/Game/HUD").activeSelf);
        Assert.False(Find("UI/Menu").activeSelf);
        var car = PlayerController.playerController.transform;
        // The car starts in the middle lane, 1, at y 0, and the lanes are 45 units apart.
        Assert.Equal(0f, car.position.y);

        host.Swipe("up");
        host.Wait(0.2f);
        Assert.Equal(0, PlayerController.roadLane);
        Assert.Equal(45f, car.position.y, 2);
        // A second up swipe is held at lane 0, and three down swipes stop at lane 2, at y -45.
        host.Swipe("up");
        host.Wait(0.2f);
        Assert.Equal(0, PlayerController.roadLane);
        for (int i = 0; i < 3; i++)
        {
            host.Swipe("down");
            host.Wait(0.2f);
        }
        Assert.Equal(2, PlayerController.roadLane);
        Assert.Equal(-45f, car.position.y, 2);

        // A tap starts a jump that ends within a second, and a right swipe also jumps.
        host.Tap();
        Assert.True(PlayerController.isJumping);
        host.Wait(1);
        Assert.False(PlayerController.isJumping);
        host.Swipe("right");
        Assert.True(PlayerController.isJumping);
    }

    [Fact]
    public void SceneryScrollsAtThePlayersSpeed()
    {
        Returning();
        QuietRoad();
        StartRun();
        // Takes the first line, the first wind, and the first active prop right of x -70, then
        // measures how far each moves.
        var line = Find("UI/Game/Lines").transform.GetChild(0);
        var wind = Find("UI/Game/Winds").transform.GetChild(0);
        wind.gameObject.SetActive(true);
        host.Wait(0.02f);
        var layer = Find("UI/Game/Top Environment/Layer (0)").transform;
        var prop = Enumerable.Range(0, layer.childCount).Select(layer.GetChild)
            .First(t => t.GetComponent<Environment>() != null && t.gameObject.activeSelf && t.localPosition.x > -70);
        float lineX = line.localPosition.x, windX = wind.localPosition.x, propX = prop.localPosition.x;
        // 0.1 s is five frames of 0.02 s at speed 10, which gives a factor of 1, so lines move
        // about 8.15 units left, winds 24 and props 20.
        host.Wait(0.1f);
        // Each frame: speed x 0.02 s x the piece's rate, of its way across (125.36 for lines, 120 for winds, 200 for props).
        Assert.Equal(-5 * 10 * 0.02f * 0.065f * 125.36f, line.localPosition.x - lineX, 1);
        Assert.Equal(-5 * 10 * 0.02f * 0.2f * 120, wind.localPosition.x - windX, 1);
        Assert.Equal(-5 * 10 * 0.02f * 0.1f * 200, prop.localPosition.x - propX, 1);
    }
}
