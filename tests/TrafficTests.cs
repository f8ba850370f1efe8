/*
 * Checks traffic and pickups during a run: passing waves raise score and speed, a vehicle or trap
 * in the player's lane crashes the car, and jumping or boosting avoids crashes. Coin and boost
 * pickups pay out, and the boost wears off. Run sets up a returning player and starts a run, on a
 * quiet road unless told otherwise. Send takes a lane number, and lane 1 is the car's lane.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrafficTests : GameTest
{
    void Run(bool quiet = true)
    {
        Returning();
        if (quiet) QuietRoad();
        StartRun();
    }

    [Fact]
    public void EachFullWaveAddsToScoreAndSpeed()
    {
        Run(quiet: false);
        // With the car's collider off nothing can hit it, so waves pass freely for 8 s.
        PlayerController.playerController.GetComponent<BoxCollider2D>().enabled = false;
        host.Wait(8);
        int score = Score.GetScore();
        Assert.True(score >= 2, "waves passed: " + score);
        Assert.Equal(score.ToString(), Text("UI/Top/Score"));
        // Each passed wave adds 0.1 to speed, so a score of 3 means increaseSpeed 0.3 and
        // staticSpeed 10.3.
        Assert.Equal(0.1f * score, SpawnTraffic.increaseSpeed, 3);
        Assert.Equal(10 + 0.1f * score, PlayerController.staticSpeed, 3);

        for (int lane = 0; lane < 3; lane++)
        {
            var road = Find("UI/Game/Traffic/Road Lane " + lane).transform;
            for (int i = 0; i < road.childCount; i++)
                if (road.GetChild(i).GetComponent<Traffic>() != null) road.GetChild(i).gameObject.SetActive(true);
        }
        Find("UI/Game/Top Environment").GetComponent<SpawnTraffic>().StartCoroutine(SpawnTraffic.Spawn(true));
        host.Wait(1);
    }

    [Fact]
    public void VehicleInThePlayersLaneCrashesTheCar()
    {
        Run();
        // Vehicles go into lanes 0 and 1, and only the lane-1 vehicle crashes, switching to its
        // crashed sprite with smoke.
        var other = Send<Traffic>(0);
        var car = Send<Traffic>(1);
        host.Wait(1);
        Assert.True(PlayerController.stopPlayer);
        Assert.Equal(0, PlayerController.staticSpeed);
        Assert.Equal("Car 1 Crashed", Find("UI/Game/Traffic/Car 1(Clone)/Vehicle/Body").GetComponent<Image>().sprite.name);
        Assert.True(Find("UI/Game/Traffic/Car 1(Clone)/Vehicle/Smokes").activeSelf);
        Assert.Equal("Flash", Clip("UI/Flash"));
        Assert.EndsWith("Crashed", car.transform.Find("Vehicle").Find("Body").GetComponent<Image>().sprite.name);
        Assert.DoesNotContain("Crashed", other.transform.Find("Vehicle").Find("Body").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void TrapCrashesTheCarUnlessJumpedOver()
    {
        Run();
        // Jumping first clears the trap and counts Avoid Problems!; the later trap, sent with an
        // extra argument of 1, stops the car.
        host.Tap();
        Send<Trap>(1);
        host.Wait(1);
        Assert.False(PlayerController.stopPlayer);
        Assert.Equal(1, PlayerPrefs.GetInt("Avoid Problems!"));

        Send<Trap>(1, 1);
        host.Wait(1);
        Assert.True(PlayerController.stopPlayer);
    }

    [Fact]
    public void UnderBoostTrafficAndTrapsAreKnockedAway()
    {
        Run();
        Tools.challengeMode = true;
        Tools.challengeNumber = 15;
        // Boosted in lane 0, the car knocks the vehicle up past y 41 and out of play, counting it
        // as passed and scoring Watch Out!.
        PlayerController.BoostSpeed(10);
        host.Swipe("up");
        host.Wait(0.5f);
        var car = Send<Traffic>(0);
        Send<Trap>(0);
        host.Wait(1);
        Assert.False(PlayerController.stopPlayer);
        Assert.Equal(1, PlayerPrefs.GetInt("Watch Out!"));
        Assert.True(car.transform.localPosition.y > 41, "thrown up the road");
        Assert.False(car.activeSelf);
        Assert.Equal(1, SpawnTraffic.passed);

        host.Swipe("down");
        host.Wait(0.5f);
        // Moving onto a trap 0.06 s after it is sent, still within the boost, does not stop the
        // car, and both knocks count for challenge 15, giving a score of 2.
        Send<Trap>(0);
        host.Wait(0.06f);
        host.Swipe("up");
        host.Wait(1);
        Assert.False(PlayerController.stopPlayer);
        Assert.Equal(2, Tools.challengeScore);
    }

    [Fact]
    public void PickupsGiveACoinAndABoostThatWearsOff()
    {
        Run();
        // A coin adds one to both the wallet and its saved pref.
        Send<Coin>(1);
        host.Wait(1);
        Assert.Equal(1, Wallet.GetCoins());
        Assert.Equal(1, PlayerPrefs.GetInt("Wallet"));

        // A boost pickup doubles the speed from 10 to 20; the speed is back to 10 by 4.2 s, and
        // the boost flag has cleared by 4.7 s.
        Send<Boost>(1);
        host.Wait(0.7f);
        Assert.True(PlayerController.boost);
        Assert.Equal(20, PlayerController.staticSpeed, 3);
        host.Wait(3.5f);
        Assert.Equal(10, PlayerController.staticSpeed, 3);
        host.Wait(0.5f);
        Assert.False(PlayerController.boost);

        // A second boost 3 s into the first does not extend it: 4.5 s after the first call the
        // boost is over, and traffic crashes the car again.
        PlayerController.BoostSpeed(10);
        host.Wait(3);
        PlayerController.BoostSpeed(10);
        host.Wait(1.5f);
        Assert.False(PlayerController.boost);
        Send<Traffic>(1);
        host.Wait(3);
        Assert.True(PlayerController.stopPlayer);
        Assert.Equal(0, PlayerController.staticSpeed);
    }
}
