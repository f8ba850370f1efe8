/*
 * Builds in code the scene objects and prefabs that the game scripts look up by name, path and
 * field. Register only stores delegates, for Engine to call when a scene or prefab is loaded: the
 * two scene builders go under their scene names and the prefab builders under Resources paths.
 * FoodRush assembles the main scene from GameScreen, MenuScreen, EndScreen and Panels, each of
 * which returns its subtree. Only afterwards does it set the fields that link one subtree to
 * another, since both ends must exist first. The small helpers each make a named object with its
 * components, and what they set is what GameHost.Show later prints.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the Unity editor would have saved: the objects of the scenes "Food Rush" and
/// "Tutorial" and the prefabs under Resources/Game/Prefab, with only the names, components, field
/// links and clip events that the scripts look up. Art and sound are blank placeholders.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.SceneBuilders["Food Rush"] = FoodRush;
        Engine.SceneBuilders["Tutorial"] = Tutorial;
        // Each entry is a lambda, so every call builds new objects. The three cars differ in name
        // and cost: 0, 150 and 400.
        Engine.PrefabBuilders["Game/Prefab/Player"] = () => new[] { Player("Car 1", 0), Player("Car 2", 150), Player("Car 3", 400) };
        // Traffic speeds run from 0.5 for the Van to 2 for the Taxi.
        Engine.PrefabBuilders["Game/Prefab/Traffic"] = () => new[] { Vehicle("Bus", 1.5f), Vehicle("Car", 1), Vehicle("Taxi", 2), Vehicle("Van", 0.5f) };
        Engine.PrefabBuilders["Game/Prefab/Traps"] = () => new[] { RoadObject<Trap>("Barrier"), RoadObject<Trap>("Cone"), RoadObject<Trap>("Oil") };
        Engine.PrefabBuilders["Game/Prefab/Pickups"] = () => new[] { RoadObject<Boost>("Boost"), RoadObject<Coin>("Coin") };
        Engine.PrefabBuilders["Game/Prefab/Winds"] = () => new[] { Wind("Wind 1"), Wind("Wind 2") };
        Engine.PrefabBuilders["Game/Prefab/Environment"] = () =>
        {
            var props = new GameObject[6];
            for (int i = 0; i < props.Length; i++)
            {
                // Six props, named Environment 1 to Environment 6, all at (100, 41) with a
                // collider of size 10.
                props[i] = Make("Environment " + (i + 1), null, 100, 41);
                props[i].AddComponent<Environment>();
                Collider(props[i], 10);
            }
            return props;
        };
    }

    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        // Set after parenting, so the position is relative to the parent; with no parent it is the
        // world position.
        go.transform.localPosition = new Vector3(x, y);
        // Deactivated before the caller adds any component, so scripts added later sit on an
        // inactive object from the start.
        if (!active) go.SetActive(false);
        return go;
    }

    static GameObject Find(GameObject root, string path)
    {
        var t = root.transform;
        // A missing step makes t null, and the next use throws NullReferenceException. A path that
        // does not match the names built here therefore stops the scene build.
        foreach (var part in path.Split('/')) t = t.Find(part);
        return t.gameObject;
    }

    /// <summary>Clips as "Name length Method@time …"; the first one is the object's default clip.</summary>
    static Animation Clips(GameObject go, params string[] clips)
    {
        var anim = go.AddComponent<Animation>();
        // Clips wait for a script to play them; Player turns this back on for its cars.
        anim.playAutomatically = false;
        foreach (var spec in clips)
        {
            var parts = spec.Split(' ');
            var clip = new AnimationClip { name = parts[0], length = float.Parse(parts[1], CultureInfo.InvariantCulture) };
            for (int i = 2; i < parts.Length; i++)
            {
                var e = parts[i].Split('@');
                clip.AddEvent(new AnimationEvent { functionName = e[0], time = float.Parse(e[1], CultureInfo.InvariantCulture) });
            }
            anim.AddClip(clip, clip.name);
            // Only the first clip becomes the default, as later ones find anim.clip already set.
            if (anim.clip == null) anim.clip = clip;
        }
        return anim;
    }

    static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
    {
        var tmp = Make(name, parent).AddComponent<TextMeshProUGUI>();
        // GameHost.Show skips the default empty text, so such a label prints only once a script
        // fills it.
        tmp.text = text;
        return tmp;
    }

    static Image Picture(string name, GameObject parent, string sprite)
    {
        var image = Make(name, parent).AddComponent<Image>();
        // The sprite carries only a name, which is what Show prints.
        image.sprite = new Sprite { name = sprite };
        return image;
    }

    /// <summary>
    /// A square collider, size by size.
    /// </summary>
    static void Collider(GameObject go, float size) => go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);

    /// <summary>A menu or panel: it opens and closes by its MenuGrow and MenuShrink clips.</summary>
    static GameObject Menu(string name, GameObject parent, Action<GameObject> scripts = null)
    {
        var menu = Make(name, parent);
        Clips(menu, "MenuGrow 0.3", "MenuShrink 0.3");
        // The callback's scripts are added before MenuState, so they come first in GetComponents
        // order, which is the order GameHost.Click tries them in.
        scripts?.Invoke(menu);
        menu.AddComponent<MenuState>();
        return menu;
    }

    static GameObject Mark(GameObject parent)
    {
        var mark = Make("Mark", parent);
        Clips(mark, "MarkGrow 0.3", "MarkShrink 0.3");
        mark.AddComponent<Mark>();
        // The amount label sits at Mark/Badge/Amount.
        Text("Amount", Make("Badge", mark));
        return mark;
    }

    static void FoodRush()
    {
        // A direct cast, so an asset of another type throws here.
        var data = (Data)Resources.Load("Data/Data");

        var general = Make("General", null);
        general.AddComponent<Initialization>();
        general.AddComponent<Tools>();
        general.AddComponent<AdMob>();
        general.AddComponent<UnityAds>();
        var musicObject = Make("Music", general);
        // The music source starts with the menu music from the data asset.
        musicObject.AddComponent<AudioSource>().clip = data.music.menuMusic;
        var music = musicObject.AddComponent<GameMusic>();
        var sounds = Make("Sounds", general);
        sounds.AddComponent<AudioSource>();
        sounds.AddComponent<GameSounds>();

        var ui = Make("UI", null);
        // ToStart has no events. ToGame and ToResume both call ToGame halfway through and
        // EnableControls at their end of 1 second, and the other four call their own name at 0.5.
        Clips(ui, "ToStart 0.5", "ToGame 1 ToGame@0.5 EnableControls@1", "ToResume 1 ToGame@0.5 EnableControls@1",
            "ToMenu 0.5 ToMenu@0.5", "ToEnd 0.5 ToEnd@0.5", "ToExit 0.5 ToExit@0.5", "ToTutorial 0.5 ToTutorial@0.5");
        var screens = ui.AddComponent<ScreenChanger>();

        var top = Make("Top", ui);
        var wallet = Make("Wallet", top);
        wallet.AddComponent<TextMeshProUGUI>();
        Clips(wallet, "StartAddCoins 0.5", "StopAddCoins 0.5");
        wallet.AddComponent<Wallet>();
        var highscore = Make("Highscore", top);
        highscore.AddComponent<TextMeshProUGUI>();
        highscore.AddComponent<Highscore>();
        var score = Make("Score", top);
        score.AddComponent<TextMeshProUGUI>();
        score.AddComponent<Score>();

        // The game screen gets GameMusic so that Pause can reach it.
        var game = GameScreen(ui, music);

        var flash = Make("Flash", ui);
        Clips(flash, "Flash 0.2");
        flash.AddComponent<Flash>();

        // MenuScreen needs the game subtree to point MainMenu at its Traffic.
        var menu = MenuScreen(ui, game);
        var end = EndScreen(ui);
        var panels = Panels(ui);

        // These links cross from the menu subtree to the panels, so they can only be set once both
        // exist. Each path must match the names given in MenuScreen and Panels.
        Find(menu, "Main Menu").GetComponent<MainMenu>().exit = Find(panels, "Exit").GetComponent<ExitMenu>();
        Find(menu, "Start Menu").GetComponent<StartMenu>().dailyGift = Find(panels, "Daily Gift").GetComponent<DailyGift>();
        Find(menu, "Achievements Menu/Window/Scroll Rect/List/Achievement").GetComponent<AchievementButton>().window = Find(panels, "Achievement Description/Window").transform;
        Find(menu, "Challenges Menu/Window/Scroll Rect/List/Challenge").GetComponent<ChallengesButton>().window = Find(panels, "Challenge Description/Window").transform;
        Find(menu, "Challenges Menu").GetComponent<ChallengesMenu>().reward = Find(panels, "Reward");

        screens.menu = menu;
        // The screen changer's game screen is the HUD only; the road, traffic and spawners beside
        // it under Game are not part of it.
        screens.game = Find(game, "HUD");
        screens.end = end;
    }

    static GameObject GameScreen(GameObject ui, GameMusic music)
    {
        var game = Make("Game", ui);
        var traffic = Make("Traffic", game);
        var lanes = new Transform[3];
        // Lanes sit at y 45, 0 and -45 for i = 0, 1 and 2.
        for (int i = 0; i < 3; i++) lanes[i] = Make("Road Lane " + i, traffic, 0, 45 - 45 * i).transform;
        // A thin, tall collider at (-29, 10), 4 wide and 220 high.
        Make("Road", game, -29, 10).AddComponent<BoxCollider2D>().size = new Vector2(4, 220);

        var environment = Make("Top Environment", game);
        environment.AddComponent<SpawnTraffic>().roadLanes = lanes;
        var layers = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            // The two layers start at y 300 and -300, 600 apart.
            layers[i] = Make("Layer (" + i + ")", environment, 0, 300 - 600 * i).transform;
            // Each layer has a spawn marker at (100, 41) with a collider of 90, the same spot at
            // which the environment props are made.
            Collider(Make("Environment Spawn", layers[i].gameObject, 100, 41), 90);
        }
        environment.AddComponent<SpawnEnvironment>().layers = layers;

        var lines = Make("Lines", game);
        Make("Line", lines, 62.68f, 62.68f).AddComponent<Line>();
        // Two lines at the same spot; the second starts inactive.
        Make("Line", lines, 62.68f, 62.68f, false).AddComponent<Line>();
        Make("Winds", game).AddComponent<SpawnWind>();

        var continueMenu = Menu("Continue Menu", game);
        var heart = Make("Heart Border", Make("Background", Make("Window", continueMenu)));
        // The continue count starts at "10", and its Heart is a sibling under the same Heart
        // Border.
        var count = Text("Count", heart, "10");
        Make("Heart", heart);
        var pauseMenu = Menu("Pause Menu", game);

        // Starts inactive, so its Game and Pause scripts sit on an inactive object until something
        // activates it.
        var hud = Make("HUD", game, active: false);
        var gameScript = hud.AddComponent<Game>();
        gameScript.continueMenu = continueMenu.GetComponent<MenuState>();
        gameScript.countUI = count;
        gameScript.heart = Find(heart, "Heart").transform;
        var pause = hud.AddComponent<Pause>();
        pause.pause = pauseMenu.GetComponent<MenuState>();
        pause.music = music;
        return game;
    }

    // Away from the road, so that the display car's collider never meets traffic.
    static GameObject MenuScreen(GameObject ui, GameObject game)
    {
        var menu = Make("Menu", ui, 0, 1000);

        var main = Make("Main Menu", menu);
        var mainMenu = main.AddComponent<MainMenu>();
        // Each of these three buttons gets a Mark badge.
        foreach (var name in new[] { "Achievements", "Challenges", "Gifts" }) Mark(Make(name, main));
        var playBuy = Make("Play-Buy", main);
        mainMenu.play = Make("Play", playBuy);
        var playText = Make("Text", mainMenu.play).AddComponent<ButtonText>();
        playText.offsetX = 2;
        playText.offsetY = 4;
        // Buy starts hidden while Play is shown.
        mainMenu.buy = Make("Buy", playBuy, active: false);
        Text("Price", mainMenu.buy);
        mainMenu.traffic = Find(game, "Traffic").transform;

        var leaderboardsMenu = Menu("Leaderboards Menu", menu, m => m.AddComponent<LeaderboardsMenu>());
        var leaderboards = leaderboardsMenu.GetComponent<LeaderboardsMenu>();
        var scroll = Make("Score Scroll Rect", Make("Window", leaderboardsMenu));
        leaderboards.list = Make("List", scroll).transform;
        // One template row under List/Content, whose three texts share their names with the three
        // under Player Score.
        var row = Make("Row", Make("Content", leaderboards.list.gameObject));
        // Window is looked up again and is the one made for the scroll rect above.
        leaderboards.playerScore = Make("Player Score", Find(leaderboardsMenu, "Window")).transform;
        foreach (var name in new[] { "Place", "Username", "Score" })
        {
            Text(name, row);
            Text(name, leaderboards.playerScore.gameObject);
        }
        leaderboards.loading = Make("Loading", scroll);

        var start = Menu("Start Menu", menu, m => m.AddComponent<StartMenu>());
        var startMenu = start.GetComponent<StartMenu>();
        startMenu.usernameUI = Make("Username", Make("Window", start)).AddComponent<InputField>();
        startMenu.leaderboards = leaderboards;

        var achievements = Menu("Achievements Menu", menu, m => m.AddComponent<AchievementsMenu>());
        var achievementList = Make("List", Make("Scroll Rect", Make("Window", achievements)));
        achievements.GetComponent<AchievementsMenu>().list = achievementList.transform;
        var achievement = Make("Achievement", achievementList);
        achievement.AddComponent<AchievementButton>();
        // The template entry: a Frame picture "Star 1" holding an Image picture "Badge".
        Picture("Image", Picture("Frame", achievement, "Star 1").gameObject, "Badge");

        var challenges = Menu("Challenges Menu", menu, m => m.AddComponent<ChallengesMenu>());
        var challengeList = Make("List", Make("Scroll Rect", Make("Window", challenges)));
        challenges.GetComponent<ChallengesMenu>().list = challengeList.transform;
        var challenge = Make("Challenge", challengeList);
        challenge.AddComponent<ChallengesButton>();
        Picture("Image", challenge, "Challenge");
        Text("Name", challenge);
        // The state picture is also a Button.
        Picture("State", challenge, "Challenge Active").gameObject.AddComponent<Button>();

        var settings = Menu("Settings Menu", menu, m => m.AddComponent<SettingsMenu>());
        var settingsWindow = Make("Window", settings);
        settings.GetComponent<SettingsMenu>().musicSlider = Make("Music", settingsWindow).AddComponent<Slider>();
        settings.GetComponent<SettingsMenu>().soundSlider = Make("Sounds", settingsWindow).AddComponent<Slider>();

        var social = Menu("Social", menu, m => m.AddComponent<Social>()).GetComponent<Social>();
        social.facebookMark = Mark(Make("Facebook", social.gameObject));
        social.twitterMark = Mark(Make("Twitter", social.gameObject));
        social.instagramMark = Mark(Make("Instagram", social.gameObject));

        var gifts = Menu("Gifts Menu", menu, m => m.AddComponent<GiftMenu>());
        var giftMenu = gifts.GetComponent<GiftMenu>();
        var giftWindow = Make("Window", gifts);
        // GiftAvailable, the first clip, is the frame's default.
        giftMenu.frameAnim = Clips(Make("Frame", giftWindow), "GiftAvailable 0.5", "GiftLocked 0.5");
        // The three reward buttons all start hidden.
        giftMenu.getReward = Make("Get Reward", giftWindow, active: false);
        giftMenu.adReward = Make("Ad Reward", giftWindow, active: false);
        giftMenu.doubleReward = Make("Double Reward", giftWindow, active: false);
        giftMenu.giftTimerUI = Text("Timer", giftWindow);

        var shop = Menu("Shop", menu, m => m.AddComponent<IAPurchaseMenu>()).GetComponent<IAPurchaseMenu>();
        var products = Make("Products", Make("Window", shop.gameObject));
        // Each product gets an Icon picture and a Title of its own name, plus a Price label under
        // Buy Button.
        foreach (var name in new[] { "100 Coins", "200 Coins", "400 Coins", "800 Coins", "Remove Ads" })
        {
            var product = Make(name, products);
            Picture("Icon", product, name);
            Text("Title", product, name);
            Text("Price", Make("Buy Button", product));
        }
        shop.productList = products.transform;
        // The Sold mark sits under Remove Ads and starts hidden.
        shop.sold = Make("Sold", Find(products, "Remove Ads"), active: false);

        var displayCar = Make("Display Car", menu);
        Make("Background", displayCar);
        Make("Light", displayCar);
        // The display car has the menu clips plus its own two; DisplayCarOut calls DestroyVehicle
        // at its end, 0.5.
        Clips(displayCar, "MenuGrow 0.3", "MenuShrink 0.3", "DisplayCarIn 0.5", "DisplayCarOut 0.5 DestroyVehicle@0.5");
        displayCar.AddComponent<DisplayCar>();
        displayCar.AddComponent<MenuState>();

        return menu;
    }

    static GameObject EndScreen(GameObject ui)
    {
        var end = Make("End", ui, active: false);
        var endScript = end.AddComponent<End>();
        var bonus = Menu("Bonus", end);
        endScript.bonusMenu = bonus.GetComponent<MenuState>();
        endScript.rewardUI = Text("Reward", Make("Window", bonus));
        var dead = Make("Dead Menu", end);
        // Built by hand rather than with Menu, so it has the menu clips but DeadMenu in place of
        // MenuState.
        Clips(dead, "MenuGrow 0.3", "MenuShrink 0.3");
        endScript.deadMenu = dead.AddComponent<DeadMenu>();
        var window = Make("Window", dead);
        endScript.scoreUI = Text("Score", window);
        endScript.coinsUI = Text("Coins", window);
        endScript.highscoreUI = Text("Highscore", window);
        return end;
    }

    static GameObject Panels(GameObject ui)
    {
        var panels = Make("Panels", ui);
        var exit = Make("Exit", panels);
        var exitMenu = exit.AddComponent<ExitMenu>();
        var rate = Menu("Rate Menu", exit);
        var background = Make("Background", Make("Window", rate));
        exitMenu.rateMenu = rate.GetComponent<MenuState>();
        exitMenu.mark = Mark(Make("Rate", background));
        var stars = Make("Stars", background);
        for (int i = 1; i <= 5; i++)
        {
            // Stars named Star 1 to Star 5, each showing the "Star" sprite and holding both
            // sprites to switch between.
            var star = Picture("Star " + i, stars, "Star").gameObject.AddComponent<RateStars>();
            star.star = new Sprite { name = "Star" };
            star.starFill = new Sprite { name = "Star Filled" };
        }
        exitMenu.exitMenu = Menu("Exit Menu", exit).GetComponent<MenuState>();

        var daily = Menu("Daily Gift", panels, m => m.AddComponent<DailyGift>());
        var dailyGift = daily.GetComponent<DailyGift>();
        // The Daily Gift script refers to the MenuState on its own object.
        dailyGift.dailyGiftMenu = daily.GetComponent<MenuState>();
        var dailyWindow = Make("Window", daily);
        var buttons = Make("Daily Gift Buttons", dailyWindow);
        dailyGift.getDoubleReward = Make("Get2X", buttons);
        dailyGift.reward = Text("Reward", dailyWindow);

        var reward = Menu("Reward", panels, m => m.AddComponent<Rewards>());
        Text("Reward", Make("Background", Make("Window", reward)));

        Menu("No Internet", panels, m => m.AddComponent<NoInternetConnection>());
        var notSupported = Make("Not Supported", panels);
        // Built like Dead Menu: menu clips, with NotSupported instead of MenuState.
        Clips(notSupported, "MenuGrow 0.3", "MenuShrink 0.3");
        notSupported.AddComponent<NotSupported>();

        var unlocked = Make("Achievement Unlocked", panels);
        // A clip of 2 seconds with no events.
        Clips(unlocked, "ShowAchievementUnlocked 2");
        unlocked.AddComponent<AchievementUnlocked>();
        Picture("Image", Picture("Badge", unlocked, "Star 1").gameObject, "Badge");
        Text("Description", unlocked);

        var completed = Make("Challenge Completed", panels);
        Clips(completed, "MenuGrow 0.3", "MenuShrink 0.3");
        completed.AddComponent<ChallengesCompleted>();
        Make("Background", completed);
        var completedWindow = Make("Window", completed);
        Text("Name", Make("Background", completedWindow));
        // Find starts at the window, so this is the Background just made under it, not the one on
        // the Challenge Completed object itself. Name and Description therefore share one
        // Background.
        Text("Description", Find(completedWindow, "Background"));
        Picture("Image", Make("Image Background", completedWindow), "Challenge");

        // FoodRush gives these two description windows to the achievement and challenge buttons as
        // their window field.
        var achievementWindow = Make("Window", Menu("Achievement Description", panels));
        Picture("Image", Picture("Badge", achievementWindow, "Star 1").gameObject, "Badge");
        Text("Score", achievementWindow);
        Text("Description", achievementWindow);

        var challengeWindow = Make("Window", Menu("Challenge Description", panels));
        Picture("State", challengeWindow, "Challenge Active");
        Picture("Image", challengeWindow, "Challenge");
        Text("Name", challengeWindow);
        Text("Description", challengeWindow);
        return panels;
    }

    static void Tutorial()
    {
        var tutorial = Make("Tutorial", null);
        // CircleShrink calls Change at its end, 0.5; the other two clips have no events.
        var anim = Clips(tutorial, "CircleShrink 0.5 Change@0.5", "CircleGrow 0.5", "Jumping 1");
        tutorial.AddComponent<Tutorial>().anim = anim;
    }

    static GameObject Player(string name, int cost)
    {
        var car = Make(name, null);
        // Tagged "Player", unlike every other prefab here.
        car.tag = "Player";
        var controller = car.AddComponent<PlayerController>();
        controller.speed = 10;
        controller.cost = cost;
        controller.crashed = new Sprite { name = name + " Crashed" };
        // DriveIn calls Finished at its end, Jump calls StartJump at 0 and EndJump at 0.8, and
        // DriveOut calls DestroyVehicle at 0.5.
        var anim = Clips(car, "DriveIn 1 Finished@1", "Jump 0.8 StartJump@0 EndJump@0.8", "DriveOut 0.5 DestroyVehicle@0.5");
        // Unlike the other objects, the car plays its default clip, DriveIn, by itself.
        anim.playAutomatically = true;
        Collider(car, 16);
        // The shadow's ShadowJump lasts 0.8, the same as the car's Jump.
        Clips(Make("Square-Shadow", car), "ShadowJump 0.8");
        Clips(Make("Winds", car), "Winds 0.5");
        var vehicle = Make("Vehicle", car);
        // The body picture is named after the car and gets an Animation with no clips.
        Picture("Body", vehicle, name).gameObject.AddComponent<Animation>();
        foreach (var wheel in new[] { "Wheel LB", "Wheel RB", "Wheel RF" }) Picture(wheel, vehicle, "Wheel");
        Make("Fumes", vehicle).AddComponent<ParticleSystem>();
        Make("Smokes", vehicle, active: false);
        return car;
    }

    static GameObject Vehicle(string name, float speed)
    {
        // Traffic goes through RoadObject, so it starts at (40, 41) with a collider of 16, like
        // the traps and pickups.
        var car = RoadObject<Traffic>(name);
        car.GetComponent<Traffic>().speed = speed;
        // The crashed sprite is the vehicle's name plus " Crashed", as for the player cars.
        car.GetComponent<Traffic>().crashed = new Sprite { name = name + " Crashed" };
        var vehicle = Make("Vehicle", car);
        Picture("Body", vehicle, name).gameObject.AddComponent<Animation>();
        Make("Smokes", vehicle, active: false);
        return car;
    }

    /// <summary>Starts at (40, 41) in its lane, so that its way down the road crosses the lane's centre.</summary>
    static GameObject RoadObject<T>(string name) where T : MonoBehaviour, new()
    {
        var go = Make(name, null, 40, 41);
        go.AddComponent<T>();
        Collider(go, 16);
        return go;
    }

    static GameObject Wind(string name)
    {
        // Winds get no collider, so GameHost.Show prints no position for them.
        var wind = Make(name, null, 60, 0);
        wind.AddComponent<Wind>();
        return wind;
    }
}
