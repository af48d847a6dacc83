// The scenes, in build order, made of the game's scripts with the fields that their code reads.
// Art is blank placeholders named for what they show.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Scene indices follow the order of registration: MainMenu is 0, Arcade_level is 1, and Level_1 to
/// Level_6 are 2 to 7. Application.LoadLevel(int) and the Runner's Load(0) index into this order.
/// </summary>
public static class Scenes
{
	public static void Register ()
	{
		Engine.AddScene("MainMenu", MainMenu);
		Engine.AddScene("Arcade_level", () => Level(0));
		for (int i = 1; i <= 6; i++) {
			// The copy gives each lambda its own level. Capturing the shared loop variable i would
			// make every level scene see its final value, 7.
			int level = i;
			Engine.AddScene("Level_" + level, () => Level(level));
		}
	}

	/// <summary>
	/// Builds the menu scene. Of the six menu groups only MainMenu starts active, and buttons
	/// parented to a group are hidden with it, because activeInHierarchy checks the parents.
	/// </summary>
	static void MainMenu ()
	{
		Obj("GameServices").AddComponent<gameServicesInitializer>();
		MainMenuScript m = Obj("Menu").AddComponent<MainMenuScript>();
		m.mainMenuBackground = Gui("Background", 0, 0, "main_menu_background");
		GameObject main = m.mainMenu = Obj("MainMenu");
		GameObject levels = m.levelsMenu = Obj("LevelsMenu", active: false);
		GameObject about = m.aboutUsMenu = Obj("AboutUsMenu", active: false);
		GameObject accel = m.accelerometerMenu = Obj("AccelerometerMenu", active: false);
		GameObject purchase = m.purchaseMenu = Obj("PurchaseMenu", active: false);
		GameObject howTo = m.howToMenu = Obj("HowToMenu", active: false);
		m.raceButton = Gui("RaceButton", 0.1f, 0.7f, "race_button", main);
		m.storyButton = Gui("StoryButton", 0.5f, 0.7f, "story_button", main);
		m.howToButton = Gui("HowToButton", 0.2f, 0.55f, "how_to_button", main);
		m.exitButton = Gui("ExitButton", 0.3f, 0.4f, "exit_button", main);
		m.pepperButton = Gui("PepperButton", 0.05f, 0.2f, "pepper_button", main);
		m.settingsButton = Gui("SettingsButton", 0.4f, 0.2f, "settings_button", main);
		m.inappButton = Gui("InappButton", 0.75f, 0.2f, "inapp_button", main);
		m.highScoreButton = Gui("HighScoreButton", 0.05f, 0.05f, "high_score_button", main);
		m.googlePlus = Gui("GooglePlusButton", 0.4f, 0.05f, "google_plus_button", main);
		m.achievements = Gui("AchievementsButton", 0.75f, 0.05f, "achievements_button", main);
		m.coinCount = Obj("CoinCount", 0.05f, 0.95f, main).AddComponent<GUIText>();
		m.red = Many(6, i => Tex("level_" + (i + 1) + "_red"));
		m.green = Many(6, i => Tex("level_" + (i + 1) + "_green"));
		// The buttons form two rows of three. x is 0.1, 0.4 or 0.7 from i % 3, and y is 0.35 for
		// levels 1 to 3 and 0.15 for levels 4 to 6. The null texture is set just below.
		m.levelSelectionButtons = Many(6, i => Gui("Level" + (i + 1) + "Button", 0.1f + 0.3f * (i % 3), i < 3 ? 0.35f : 0.15f, null, levels));
		for (int i = 0; i < 6; i++)
			m.levelSelectionButtons[i].texture = i == 0 ? m.green[0] : m.red[i];
		m.instructions = Gui("Instructions", 0, 0, "how_to_play", howTo);
		m.aboutUs = Gui("AboutUs", 0.08f, 0.04f, "about_us", about);
		m.accelerometer = Gui("AccelerometerToggle", 0.15f, 0.5f, "accelerometer_toggle", accel);
		m.accelActiveIndication = Gui("AccelerometerIndicator", 0.45f, 0.65f, "accelerometer_on", accel);
		m.accelerometerTextures = new[] { Tex("accelerometer_on"), Tex("accelerometer_off") };
		m.inappPurchaseScreen = Gui("PurchaseScreen", 0.15f, 0.3f, "purchase_screen", purchase);
		m.purchase100coins = Gui("Purchase100Coins", 0.1f, 0.6f, "100_coins", purchase);
		m.purchase250coins = Gui("Purchase250Coins", 0.3f, 0.6f, "250_coins", purchase);
		m.purchase450coins = Gui("Purchase450Coins", 0.5f, 0.6f, "450_coins", purchase);
		m.purchase1000coins = Gui("Purchase1000Coins", 0.7f, 0.6f, "1000_coins", purchase);
		m.removeAds = Gui("RemoveAds", 0.2f, 0.45f, "remove_ads", purchase);
		m.unlockStory = Gui("UnlockStory", 0.15f, 0.35f, "unlock_story", purchase);
		// The back button has no parent and starts hidden.
		m.backButton = Gui("BackButton", 0.02f, 0.88f, "back_button", active: false);
	}

	/// <summary>
	/// Level 0 is the arcade scene and 1 to 6 are the story levels. The flags and conditions below
	/// choose which objects and values each level gets.
	/// </summary>
	static void Level (int level)
	{
		bool story = level > 0;
		bool countdown = level == 1 || level == 5 || level == 6;

		// The player is tagged for lookups by tag. It starts inactive in story levels, where its
		// scripts get no Awake or Start until it is activated.
		GameObject player = Obj("Player", tag: "Player", active: !story);
		PlayerCarScript car = player.AddComponent<PlayerCarScript>();
		// There are five car sprites, player_car_0 to player_car_4, and the renderer starts on the
		// first.
		car.carStates = Many(5, i => Spr("player_car_" + i));
		player.AddComponent<SpriteRenderer>().sprite = car.carStates[0];
		Box(player, 0.8f, 1.6f, false);
		player.AddComponent<AudioSource>();
		Art(Obj("CrashEffect", 0, 0, player, false), "crash_effect");
		// The spawn points are children of the player at x -1.1, 0 and 1.1 and y 8. The player is
		// still at the origin, so these are also their local offsets, and they move with the
		// player.
		GameObject[] spawnPoints = Many(3, i => Obj("SpawnPoint" + (i + 1), -1.1f + 1.1f * i, 8, player));
		car.carSpeedMin = 0.03f;
		car.carSpeedMax = 0.2f;
		// Levels 1 and 2 slow the car on touch; every other level speeds it up.
		car.speedUpOnTouch = level != 1 && level != 2;
		car.speedDownOnTouch = !car.speedUpOnTouch;
		car.fuelDecreaseRate = 3;
		car.scoreIncreaseRate = 100;
		// Level 6 gets 90 seconds and the others get 60. Level 3 needs a distance of 800 and the
		// others need 1000.
		car.totalTime = car.remainingTime = level == 6 ? 90 : 60;
		car.distanceToBeCovered = level == 3 ? 800 : 1000;
		car.repairSound = new AudioClip { name = "repair" };
		car.refuelSound = new AudioClip { name = "refuel" };
		car.outOfFuelSound = new AudioClip { name = "out_of_fuel" };
		car.crashSound = new AudioClip { name = "crash" };
		car.hitSound = new AudioClip { name = "hit" };

		// The manager is parented to the player only in the arcade. There it moves with the player
		// and shares its active state. It is tagged traffic in every level.
		GameObject managerObject = Obj("GameManager", 0, 0, level == 0 ? player : null, tag: "traffic");
		GameManager gm = managerObject.AddComponent<GameManager>();
		gm.level = level;
		gm.player = player;
		TrafficSpawner spawner = managerObject.AddComponent<TrafficSpawner>();
		spawner.spawner = spawnPoints;
		spawner.spawnDelayMin = 2;
		spawner.spawnDelayMax = 4;
		spawner.pickupSpawnDelayMin = 3;
		spawner.pickupSpawnDelayMax = 6;

		// Three road pieces are placed at y 0, 12 and 24, and each is given the player.
		for (int i = 0; i < 3; i++)
			Art(Obj("Road" + (i + 1), 0, 12 * i), "road").gameObject.AddComponent<RoadScript>().player = player;
		// Levels 3 and 4 get a trigger across the road halfway along: at y 400 in level 3 and at y
		// 500 in level 4.
		if (level == 3 || level == 4)
			Box(Obj("Checkpoint", 0, car.distanceToBeCovered / 2, tag: "levelComplete"), 6, 0.5f, true);

		// Traffic cars and trucks go on layer 9 and pickups on layer 8. Contacts between two
		// layers can be turned off through Physics2D.IgnoreLayerCollision.
		GameObject traffic = Thing("TrafficCar", "Traffic", 9, 0.8f, 1.6f, false);
		traffic.AddComponent<TrafficCarScript>().carSpeed = 0.05f;
		traffic.GetComponent<TrafficCarScript>().speedTime = 1;
		GameObject truck = Thing("Truck", "Truck", 9, 0.9f, 2.4f, false);
		truck.AddComponent<TrafficCarScript>().carSpeed = 0.05f;
		// Trucks spawn only in level 4.
		spawner.spawnObject = level == 4 ? new[] { traffic, truck } : new[] { traffic };
		GameObject spikes = Thing("Spikes", "Spikes", 8, 1, 0.3f, true);
		// All three pickups are built, but Take keeps Spikes only in level 5. A prefab that is
		// left out is already outside the scene, so it never runs.
		spawner.pickupObjects = new[] { Thing("Fuel", "Fuel", 8, 0.6f, 0.6f, false), Thing("Health", "Health", 8, 0.6f, 0.6f, false), spikes }.Take(level == 5 ? 3 : 2).ToArray();
		// Each pickup prefab gets PickupDestroyDestroy, and Instantiate copies that component onto
		// every spawned pickup.
		foreach (GameObject pickup in spawner.pickupObjects)
			pickup.AddComponent<PickupDestroyDestroy>();

		car.leftButton = Gui("LeftButton", 0.02f, 0.02f, "left_button");
		car.rightButton = Gui("RightButton", 0.84f, 0.02f, "right_button");
		car.speedUpButton = Gui("SpeedButton", 0.42f, 0.02f, "speed_button");
		// Both speed overlays sit at the same spot; the fast one starts hidden.
		car.speedUpOverlay = new[] { Gui("SpeedOverlaySlow", 0.42f, 0.02f, "speed_overlay_slow"), Gui("SpeedOverlayFast", 0.42f, 0.02f, "speed_overlay_fast", active: false) };
		car.healthBarBackground = Gui("HealthBar", 0.9f, 0.3f, "health_bar");
		car.healthBarFill = Gui("HealthFill", 0.913f, 0.3f, "health_fill");
		car.fuelBarBackground = Gui("FuelBar", 0.05f, 0.9f, "fuel_bar");
		car.fuelRefill = Gui("FuelFill", 0.06f, 0.905f, "fuel_fill");
		car.scoreBackground = Gui("ScoreBackground", 0.7f, 0.93f, "score_background");
		car.scoreText = Obj("ScoreText", 0.72f, 0.96f).AddComponent<GUIText>();
		car.scoreMultiplierWindow = Gui("MultiplierWindow", 0.02f, 0.4f, "multiplier_window");
		car.multiplierOverlayTextures = Many(4, i => Tex("multiplier_" + (i + 1)));
		car.scoreMultiplierOverlay = Gui("MultiplierOverlay", 0.02f, 0.4f, "multiplier_1");
		// The police chase bar and police car are made only in levels 1, 2, 5 and 6.
		if (level == 1 || level == 2 || level == 5 || level == 6) {
			car.policeChaseBackground = Gui("PoliceChaseBar", 0, 0.82f, "police_chase_bar");
			car.policeCar = Gui("PoliceCar", 0.5f, 0.82f, "police_car");
		}
		// Only the countdown levels 1, 5 and 6 get a clock.
		if (countdown)
			gm.clockSymbol = Gui("Clock", 0.66f, 0.96f, "clock");

		gm.gameEndScreen = Gui("GameEndScreen", 0, 0, "end_screen", active: false);
		// The end screen textures are in this order: out of fuel, wrecked, crashed.
		gm.endScreens = new[] { Tex("out_of_fuel"), Tex("wrecked"), Tex("crashed") };
		gm.missionCompleteTextures = Tex("mission_complete");
		gm.askForRefuel = Gui("AskForRefuel", 0.2f, 0.45f, "ask_for_refuel", active: false);
		gm.askForRepair = Gui("AskForRepair", 0.2f, 0.45f, "ask_for_repair", active: false);
		gm.yes = Gui("Yes", 0.25f, 0.35f, "yes", active: false);
		gm.no = Gui("No", 0.6f, 0.35f, "no", active: false);
		// Story levels open on a start screen, with a second start screen kept hidden.
		if (story) {
			gm.gameStartScreen = Gui("StartScreen1", 0, 0, "start_screen_1");
			gm.gameStartSecondScreen = Gui("StartScreen2", 0, 0, "start_screen_2", active: false);
		}
		// In the arcade only, the indicator and its TextMesh child are made as scene objects, and
		// then Prefab takes the whole tree out of the scene.
		if (level == 0) {
			GameObject indicator = Obj("LevelIndicator");
			Obj("LevelText", 0, 0, indicator).AddComponent<TextMesh>();
			gm.levelIndicator = Engine.Prefab(indicator);
		}
		// Level 6 adds two more start screens, an alternate car set, a second end screen, a second
		// score display and a blockade spawner.
		if (level == 6) {
			gm.gameStartThirdScreen = Gui("StartScreen3", 0, 0, "start_screen_3", active: false);
			gm.gameStartFourthScreen = Gui("StartScreen4", 0, 0, "start_screen_4", active: false);
			gm.alternate = Tex("start_screen_3_alternate");
			gm.alternateCar = Many(5, i => Spr("alternate_car_" + i));
			gm.gameEndScreenSecond = Gui("GameEndScreenSecond", 0, 0, "mission_complete_second", active: false);
			car.scoreBackgroundLevel6 = Gui("ScoreBackgroundLevel6", 0.7f, 0.89f, "score_background");
			car.scoreTextLevel6 = Obj("ScoreTextLevel6", 0.72f, 0.92f).AddComponent<GUIText>();
			// The blockade is a trigger on layer 0.
			GameObject blockade = Thing("Blockade", "Blockade", 0, 1, 0.5f, true);
			SpriteAnimationScript animation = blockade.AddComponent<SpriteAnimationScript>();
			animation.sprites = new[] { Spr("blockade_0"), Spr("blockade_1") };
			animation.animationDelay = 0.3f;
			animation.blockadeCollisionState = Spr("blockade_hit");
			animation.isBlockade = true;
			gm.blockadeSpawner = Obj("BlockadeSpawner");
			TrafficSpawner blockades = gm.blockadeSpawner.AddComponent<TrafficSpawner>();
			// The blockade spawner starts disabled, so the engine runs neither its Start nor its
			// Update until something enables it.
			blockades.enabled = false;
			blockades.spawner = spawnPoints;
			blockades.spawnObject = new[] { blockade };
			blockades.spawnDelayMin = 1;
			blockades.spawnDelayMax = 2;
		}

		// Of the pause menu, only the pause button starts visible.
		PauseMenuScript pause = Obj("PauseMenu").AddComponent<PauseMenuScript>();
		pause.pauseButton = Gui("PauseButton", 0.78f, 0.86f, "pause_button");
		pause.backgroundOverlay = Gui("PauseOverlay", 0, 0, "pause_overlay", active: false);
		pause.pauseText = Gui("PauseText", 0.17f, 0.82f, "paused_text", active: false);
		pause.resumeButton = Gui("ResumeButton", 0.4f, 0.6f, "resume_button", active: false);
		pause.menuButton = Gui("MenuButton", 0.3f, 0.45f, "menu_button", active: false);
		pause.exitButton = Gui("PauseExitButton", 0.35f, 0.32f, "exit_button", active: false);
		pause.areYouSureExit = Gui("AreYouSure", 0.2f, 0.25f, "are_you_sure", active: false);
		pause.yes = Gui("PauseYes", 0.2f, 0.12f, "yes", active: false);
		pause.no = Gui("PauseNo", 0.6f, 0.12f, "no", active: false);
	}

	/// <summary>
	/// The parent is set before the position, so x and y are world coordinates. The stored local
	/// offset is taken from the parent's position at that moment.
	/// </summary>
	static GameObject Obj (string name, float x = 0, float y = 0, GameObject parent = null, bool active = true, string tag = "Untagged")
	{
		GameObject g = new GameObject(name) { tag = tag };
		if (parent != null)
			g.transform.parent = parent.transform;
		g.transform.position = new Vector3(x, y, 0);
		g.SetActive(active);
		return g;
	}

	/// <summary>
	/// x and y are fractions of the screen, which GUITexture scales by Screen.width and
	/// Screen.height: 0.5, 0.7 becomes 240, 560 on the 480 by 800 screen. A null texture name
	/// leaves no texture.
	/// </summary>
	static GUITexture Gui (string name, float x, float y, string texture, GameObject parent = null, bool active = true)
	{
		GUITexture t = Obj(name, x, y, parent, active).AddComponent<GUITexture>();
		t.texture = texture == null ? null : Tex(texture);
		return t;
	}

	// A prefab with its art and box; the caller adds its script.
	static GameObject Thing (string name, string tag, int layer, float width, float height, bool trigger)
	{
		GameObject g = Obj(name, tag: tag);
		g.layer = layer;
		// The sprite name is the object name in lower case, so TrafficCar gives trafficcar.
		Art(g, name.ToLowerInvariant());
		Box(g, width, height, trigger);
		// Prefab takes the finished object out of the scene, so only copies made by Instantiate
		// ever run.
		return Engine.Prefab(g);
	}

	static SpriteRenderer Art (GameObject g, string sprite)
	{
		SpriteRenderer r = g.AddComponent<SpriteRenderer>();
		r.sprite = Spr(sprite);
		return r;
	}

	static void Box (GameObject g, float width, float height, bool trigger)
	{
		BoxCollider2D box = g.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
	}

	/// <summary>
	/// Each call makes a new asset, so two assets with the same name are still distinct objects.
	/// </summary>
	static Texture Tex (string name)
	{
		return new Texture { name = name };
	}

	static Sprite Spr (string name)
	{
		return new Sprite { name = name };
	}

	/// <summary>
	/// Calls make with 0 to count - 1, in order.
	/// </summary>
	static T[] Many<T> (int count, Func<int, T> make)
	{
		return Enumerable.Range(0, count).Select(make).ToArray();
	}
}
