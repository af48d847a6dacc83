/*
 * Plays the game levels through the command interface. Play unlocks a level through
 * completedLevels, enters it from the menu and taps past its start screens. Hit drops a prefab
 * onto the player's car and advances one frame so the collision is handled. The tests then change
 * car fields directly, run more frames and check on-screen textures, PlayerPrefs values,
 * GameStatistics state and console output. Several tests call Play more than once, and each call
 * restarts the program.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	/// <summary>
	/// These properties look the objects up on every access instead of caching them, so after a
	/// later Play they find whatever objects exist then.
	/// </summary>
	static PlayerCarScript Car { get { return Get<PlayerCarScript>("Player"); } }
	static GameStatistics Stats { get { return GameStatistics.GetInstance("test"); } }
	static TrafficSpawner Spawner { get { return Get<TrafficSpawner>("GameManager"); } }
	/// <summary>
	/// Gives the end screen's texture name, or "none" while the end screen is hidden, so a missing
	/// screen shows up as a plain string mismatch.
	/// </summary>
	static string EndScreen { get { return Shown("GameEndScreen") ? Get<GUITexture>("GameEndScreen").texture.name : "none"; } }

	// Starts a level from the menu, taps through its start screens; the spawner is off unless traffic is asked for.
	static void Play (int level, bool traffic = false, params string[] prefs)
	{
		// completedLevels is set one below the requested level, with a floor of 0, so that level
		// is the newest unlocked. For example, Play(6) stores 5 and Play(0) stores 0. The extra
		// prefs are applied after it, so they could override it.
		Start(new[] { "completedLevels=" + System.Math.Max(level - 1, 0) }.Concat(prefs).ToArray());
		// Level 0 is the arcade mode behind RaceButton. Story levels go through the level list.
		if (level == 0) {
			Tap("RaceButton");
		} else {
			Tap("StoryButton");
			Tap("Level" + level + "Button");
		}
		// The spawner is switched before any frame of play runs, so tests that pass false get a
		// road without random traffic or pickups.
		Spawner.enabled = traffic;
		// The number of start-screen taps depends on the level: none for level 0, four for level 6
		// and two otherwise. One frame then runs so the car appears.
		Run(Enumerable.Repeat("tap 240 600", level == 0 ? 0 : level == 6 ? 4 : 2).Append("wait 1").ToArray());
	}

	static GameObject Hit (GameObject prefab, float dy = 0)
	{
		Vector3 p = Find("Player").transform.position;
		// The prefab is placed at the player's x and dy above the player's y, so with dy = 0 it
		// overlaps the car. The one frame that follows lets the game react, and the returned
		// object may already be removed.
		GameObject g = (GameObject)Object.Instantiate(prefab, new Vector3(p.x, p.y + dy, 0), new Quaternion());
		Run("wait 1");
		return g;
	}

	[Fact]
	public void StoryStartScreensHoldTimeUntilTheCarAppears ()
	{
		Start();
		Tap("StoryButton");
		Tap("Level1Button");
		Run("wait 1");
		// Time.timeSinceLevelLoad is recorded after one frame. Thirty more frames must leave it
		// unchanged, because time scale is 0 while a start screen is up.
		float t = Time.timeSinceLevelLoad;
		Run("wait 30");
		Assert.True(Time.timeScale == 0 && Time.timeSinceLevelLoad == t && Shown("StartScreen1") && !Shown("Player"));
		Run("tap 240 600");
		Assert.True(Shown("StartScreen2") && !Shown("StartScreen1"));
		Run("tap 240 600", "wait 30");
		Assert.True(Shown("Player") && Time.timeSinceLevelLoad > 0.4f);

		// With Play's taps, all at 240 600, level 6 keeps the normal car sprite. The manual run
		// below uses a different second tap.
		Play(6);
		Assert.Equal("player_car_0", Get<SpriteRenderer>("Player").sprite.name);
		Start("completedLevels=5");
		Tap("StoryButton");
		Tap("Level6Button");
		// Making the second tap at 240 200 instead of 240 600 switches level 6 to the alternate
		// third screen and the five alternate car states checked next.
		Run("tap 240 600", "tap 240 200");
		Assert.Equal("start_screen_3_alternate", Get<GUITexture>("StartScreen3").texture.name);
		Assert.Equal(new[] { "alternate_car_0", "alternate_car_1", "alternate_car_2", "alternate_car_3", "alternate_car_4" }, Car.carStates.Select(s => s.name));
		Run("tap 240 600");
		Assert.True(Shown("StartScreen4") && !Shown("StartScreen3"));
		Run("tap 240 600", "wait 1");
		Assert.True(Shown("Player") && Time.timeScale == 1);
		Assert.Equal("alternate_car_0", Get<SpriteRenderer>("Player").sprite.name);
	}

	[Fact]
	public void AccelerometerHoldAndTiltDriveTheCar ()
	{
		Play(0);
		// The arcade hold is 120 frames at 240 600. Speed must pass 0.15 with the fast overlay
		// shown, then drop once the touch is released.
		Run("hold 120 240 600");
		float fast = Car.carSpeed;
		Assert.True(fast > 0.15f && Shown("SpeedOverlayFast") && !Shown("SpeedOverlaySlow"));
		Run("wait 60");
		Assert.True(Car.carSpeed < fast && Shown("SpeedOverlaySlow"));
		Run("tilt 0.5", "wait 60");
		// A tilt of 0.5 for 60 frames is expected to move the car to x ≈ 1.1, and -0.5 to x ≈
		// -1.1, each to one decimal place.
		Assert.Equal(1.1f, Find("Player").transform.position.x, 1);
		Run("tilt -0.5", "wait 60");
		Assert.Equal(-1.1f, Find("Player").transform.position.x, 1);

		Play(1);
		Run("wait 60");
		fast = Car.carSpeed;
		// In level 1 the same hold slows the car by more than 0.05 instead of speeding it up.
		Run("hold 60 240 600");
		Assert.True(Car.carSpeed < fast - 0.05f);
	}

	[Fact]
	public void ButtonsSteerAndSpeedWithOneOrTwoFingers ()
	{
		// With the accelerometer pref at 0, on-screen steering buttons take over from tilting.
		Play(0, false, "accelerometer=0");
		Assert.True(Shown("LeftButton") && Shown("RightButton"));
		Tap("LeftButton", "hold 30");
		Assert.True(Find("Player").transform.position.x < -0.5f);
		float slow = Car.carSpeed;
		Tap("SpeedButton", "hold 30");
		Assert.True(Car.carSpeed > slow + 0.05f);
		Run("wait 60");
		slow = Car.carSpeed;
		// Two touch points in one hold act as two fingers. The car must both move right past 0.5
		// and gain more than 0.05 of speed.
		Run("hold 60 436 50 235 50");
		Assert.True(Find("Player").transform.position.x > 0.5f && Car.carSpeed > slow + 0.05f);
	}

	[Fact]
	public void RoadSegmentTwelveBehindJumpsAhead ()
	{
		Play(0);
		// After the car jumps to y 13, one frame must leave the road pieces at y 36 and y 12.
		Find("Player").transform.position = new Vector3(0, 13, 0);
		Run("wait 1");
		Assert.Equal(36, Find("Road1").transform.position.y);
		Assert.Equal(12, Find("Road2").transform.position.y);
	}

	[Fact]
	public void TrafficSpawnsSlowerAndIsRemovedOutOfRange ()
	{
		Play(0, true);
		Run("wait 120");
		// The car has not been driven for 120 frames. In that time no traffic car may spawn, but a
		// fuel or health pickup must.
		Assert.DoesNotContain(Engine.objects, o => o.name == "TrafficCar");
		Assert.Contains(Engine.objects, o => o.tag == "Fuel" || o.tag == "Health");
		Run("hold 20 240 600");
		// Single throws unless exactly one traffic car exists after the 20-frame hold.
		GameObject car = Engine.objects.Single(o => o.name == "TrafficCar");
		Assert.True(car.GetComponent<TrafficCarScript>().carSpeed < Car.carSpeed - 0.03f && car.transform.position.y > Find("Player").transform.position.y + 5);
		Spawner.enabled = false;
		// The spawner is stopped so that only the objects placed by Hit are on the road. A traffic
		// car dropped 0.5 ahead of the player must be pushed to a speed above 0.2.
		GameObject bumped = Hit(Spawner.spawnObject[0], 0.5f);
		Run("wait 1");
		Assert.True(bumped.GetComponent<TrafficCarScript>().carSpeed > 0.2f);
		// Objects 4 behind or 11 ahead of the player must be removed within the frame that Hit
		// runs.
		GameObject behind = Hit(Spawner.spawnObject[0], -4), ahead = Hit(Spawner.pickupObjects[0], 11);
		Assert.DoesNotContain(behind, Engine.objects);
		Assert.DoesNotContain(ahead, Engine.objects);
		Car.carSpeedMin = 0;
		Car.carSpeedMax = 0.035f;
		Spawner.enabled = true;
		Run("hold 300 240 600");
		GameObject slow = Engine.objects.Last(o => o.name == "TrafficCar");
		float y = slow.transform.position.y;
		Run("wait 10");
		// With the player capped at 0.035, the last spawned traffic car is expected to move 0.1 in
		// 10 frames, 0.01 per frame, checked to three decimals.
		Assert.Equal(0.1f, slow.transform.position.y - y, 3);
	}

	[Fact]
	public void FuelDrainsTurnsRedAndPickupsRefillAndRaiseTheMultiplier ()
	{
		Play(0);
		Run("wait 60");
		// After 60 frames the fuel bar is expected to be 207 pixels wide, rounded to a whole
		// number.
		Assert.Equal(207, Get<GUITexture>("FuelFill").pixelInset.width, 0);
		Car.fuelCount = 50;
		Run("wait 1");
		Assert.Equal(Color.red.ToString(), Get<GUITexture>("FuelFill").color.ToString());
		for (int i = 0; i < 4; i++)
			Hit(Spawner.pickupObjects[0]);
		Assert.True(Car.fuelCount > 209 && Car.scoreMultiplier == 4);
		Assert.Equal("multiplier_4", Get<GUITexture>("MultiplierOverlay").texture.name);
		Assert.Equal(Color.gray.ToString(), Get<GUITexture>("FuelFill").color.ToString());
	}

	[Fact]
	public void HitsDamageHealthRepairsAndFiveHitsWreck ()
	{
		Play(0);
		// A pickup is taken first, so the hit can be shown to reset the multiplier to 1 as well as
		// cost speed.
		Hit(Spawner.pickupObjects[0]);
		Run("hold 60 240 600");
		float speed = Car.carSpeed;
		Hit(Spawner.spawnObject[0]);
		Assert.True(Car.carSpeed < speed - 0.02f && Car.damage == 1 && Car.scoreMultiplier == 1);
		// One point of damage shrinks the health bar to 23.3 pixels and switches the car to its
		// damaged sprite.
		Assert.Equal(23.3f, Get<GUITexture>("HealthFill").pixelInset.height, 1);
		Assert.Equal("player_car_1", Get<SpriteRenderer>("Player").sprite.name);
		// pickupObjects[1] repairs the car, taking damage back to 0 and restoring the undamaged
		// sprite.
		Hit(Spawner.pickupObjects[1]);
		Assert.Equal(0, Car.damage);
		Assert.Equal("player_car_0", Get<SpriteRenderer>("Player").sprite.name);

		foreach (int level in new[] { 0, 5 }) {
			Play(level);
			for (int i = 0; i < 5; i++)
				Hit(Spawner.spawnObject[0]);
			Run("wait 1");
			Assert.True(Shown("CrashEffect") && Car.carSpeedMax == 0 && Stats.gameState == 2);
			// Five hits end the run with gameState 2. The arcade shows the wrecked screen, while
			// level 5 expects the out_of_fuel texture.
			Assert.Equal(level == 0 ? "wrecked" : "out_of_fuel", EndScreen);
		}
	}

	[Fact]
	public void ArcadeScoresUnlocksAchievementsOnceAndShowsLevels ()
	{
		Play(0);
		// The player must be signed in, or unlocking achievements prints nothing.
		gameServicesManager.getInstance().authenticateUser();
		Run("hold 60 240 600");
		Assert.True(Car.score > 0);
		Assert.Equal(Mathf.RoundToInt(Car.score).ToString(), Get<GUIText>("ScoreText").text);
		Car.score = 600;
		// The achievement message must appear on the first frame after score 600 and not again on
		// the next one.
		Assert.Contains("Achievement Unlocked!", Output(() => Run("wait 1")));
		Assert.DoesNotContain("Achievement Unlocked!", Output(() => Run("wait 1")));
		Car.score = 16000;
		Run("wait 1");
		// After the score reaches 16000, the four achievement prefs must add up to 4.
		Assert.Equal(4, new[] { "a2", "a3", "a4", "a5" }.Sum(a => PlayerPrefs.GetInt(a)));
		Find("Player").transform.position = new Vector3(0, 201, 0);
		Run("wait 1");
		Assert.Contains("text LevelText: level 1", Run("screen"));
		// Moving the car to y 201 must bring up the "level 1" text, with the indicator placed
		// above y 208.
		Assert.True(Find("LevelIndicator").transform.position.y > 208);
	}

	[Fact]
	public void CountdownDistanceAndChaseCompleteTheLevel ()
	{
		// Each Play sets completedLevels again, so the order of levels does not matter. The checks
		// show each level's finish rule: level 1 shows a timer ("2"), level 3 a distance ("2M")
		// and level 2 an empty text with the police car placed far over.
		foreach (int level in new[] { 1, 3, 2 }) {
			Play(level);
			Car.totalTime = 2;
			Car.distanceToBeCovered = 2;
			if (level == 2)
				Get<GUITexture>("PoliceCar").transform.position = new Vector3(0.8f, 0.82f, 0);
			Run("wait 1");
			Assert.Equal(level == 1 ? "2" : level == 3 ? "2M" : "", Get<GUIText>("ScoreText").text);
			Find("Player").transform.position = new Vector3(0, 1, 0);
			Run("wait 120");
			Assert.True(Stats.gameState == 3 && !Shown("Player"));
			Assert.Equal("mission_complete", EndScreen);
			// Finishing a level stores its number as the new completedLevels.
			Assert.Equal(level, PlayerPrefs.GetInt("completedLevels"));
		}
		// After the end screen, 180 frames take the game back to the menu with the level list
		// open.
		Run("wait 180");
		Assert.True(Engine.sceneName == "MainMenu" && Shown("LevelsMenu"));

		Play(6);
		gameServicesManager.getInstance().authenticateUser();
		Car.totalTime = 1;
		Assert.Contains("Achievement Unlocked!", Output(() => Run("wait 61")));
		Assert.Equal("mission_complete", EndScreen);
		// On level 6, tapping the mission_complete screen shows a Chartboost ad and the second end
		// screen. It then takes 301 frames to return to the menu.
		Assert.Contains("Chartboost: show", Output(() => Run("tap 240 600")));
		Assert.True(Shown("GameEndScreenSecond"));
		Run("wait 301");
		Assert.Equal("MainMenu", Engine.sceneName);
	}

	[Fact]
	public void PoliceCatchingUpEndsTheChaseAndReturnsToTheMenu ()
	{
		foreach (int level in new[] { 5, 6 }) {
			Play(level);
			// A police car placed at x 0.21 catches up within 10 frames, compared with 0.8 on
			// level 2, which let that level finish. The loss uses the out_of_fuel texture.
			Get<GUITexture>("PoliceCar").transform.position = new Vector3(0.21f, 0.82f, 0);
			Run("wait 10");
			Assert.True(Stats.gameState == 2 && !Shown("Player"));
			Assert.Equal("out_of_fuel", EndScreen);
			Run("wait 180");
			Assert.True(Engine.sceneName == "MainMenu" && Shown("LevelsMenu"));
		}
	}

	[Fact]
	public void ArcadeGameOverOffersRefuelForCoins ()
	{
		Play(0, false, "coins=60");
		Car.fuelCount = 0;
		Run("wait 1");
		Assert.Equal("out_of_fuel", EndScreen);
		Run("wait 180");
		Assert.True(Shown("AskForRefuel") && Shown("Yes") && Shown("No"));
		// A refuel costs 50 coins. The 60 coins set in prefs leave 10, and the run goes back to
		// gameState 0 with a full tank.
		Tap("Yes");
		Assert.True(Stats.gameState == 0 && Car.fuelCount > 209 && !Shown("GameEndScreen") && !Shown("AskForRefuel"));
		Assert.Equal(10, PlayerPrefs.GetInt("coins"));
		PlayerPrefs.SetInt("coins", 30);
		Car.fuelCount = 0;
		Run("wait 181");
		// With 30 coins the refuel does not go through: "not paid" is printed, the coins stay the
		// same and the game stays over.
		Assert.Contains("not paid", Output(() => Tap("Yes")));
		Assert.Equal(30, PlayerPrefs.GetInt("coins"));
		Assert.Equal(2, Stats.gameState);
	}

	[Fact]
	public void RepairAfterWreckMakesTheCarDriveAgain ()
	{
		foreach (int coins in new[] { 40, 100 }) {
			Play(0, false, "coins=" + coins);
			for (int i = 0; i < 5; i++)
				Hit(Spawner.spawnObject[0]);
			Run("wait 181");
			Assert.True(Shown("AskForRepair"));
			Tap("Yes");
			// A repair costs 50 coins. With 40 coins the count is unchanged, and with 100 it drops
			// to 50.
			Assert.Equal(coins < 50 ? coins : coins - 50, PlayerPrefs.GetInt("coins"));
		}
		// These checks cover only the last run in the loop, the one with 100 coins.
		Assert.True(Car.damage == 0 && Car.carSpeedMax == 0.2f && !Shown("CrashEffect"));
		Assert.Equal("player_car_0", Get<SpriteRenderer>("Player").sprite.name);
		float y = Find("Player").transform.position.y;
		Run("hold 60 240 600");
		Assert.True(Find("Player").transform.position.y > y + 3);
	}

	[Fact]
	public void TouchAfterGameOverSavesScoreAndCoinsAndNoGoesToMenu ()
	{
		Play(0);
		gameServicesManager.getInstance().authenticateUser();
		Car.score = 99999;
		Run("wait 1");
		Car.fuelCount = 0;
		// The touch at 240 700 after the end screen must save the score and coins and post the
		// score to the leaderboard before No returns to the main menu. From score 99999 the
		// expected coins are 1000.
		Run("wait 181", "hold 30 240 700");
		Tap("No");
		Assert.Equal(99999, PlayerPrefs.GetInt("score"));
		Assert.Equal(1000, PlayerPrefs.GetInt("coins"));
		Assert.Contains("LEADERBOARD_ID: 99999", Output(() => gameServicesManager.getInstance().showSpecificLeaderBoard("LEADERBOARD_ID")));
		Assert.True(Engine.sceneName == "MainMenu" && Shown("MainMenu"));
	}

	[Fact]
	public void TruckAndSpikesCrashAndTheCheckpointRefuels ()
	{
		foreach (int level in new[] { 4, 5 }) {
			Play(level);
			// The level 4 truck (spawnObject[1]) and the level 5 spikes (pickupObjects[2]) must
			// each disappear when hit, set endType 2 and show the crashed screen.
			GameObject hazard = Hit(level == 4 ? Spawner.spawnObject[1] : Spawner.pickupObjects[2]);
			Assert.DoesNotContain(hazard, Engine.objects);
			Assert.Equal(2, Stats.endType);
			Run("wait 1");
			Assert.Equal("crashed", EndScreen);
		}
		Play(3);
		Car.fuelCount = 50;
		// The car is placed at y 399.5, at the level 3 checkpoint, which must refill 50 fuel to
		// above 209.
		Find("Player").transform.position = new Vector3(0, 399.5f, 0);
		Run("wait 1");
		Assert.True(Car.fuelCount > 209);
	}

	[Fact]
	public void LevelSixPastHalfTimeSpawnsBlockadesThatHitOnce ()
	{
		Play(6);
		Car.totalTime = 10;
		// With totalTime 10, the 420-frame hold goes past half time, which must switch on the
		// blockade spawner.
		Run("hold 420 240 600");
		Assert.True(Get<TrafficSpawner>("BlockadeSpawner").enabled);
		Assert.Contains(Engine.objects, o => o.tag == "Blockade");
		int damage = Car.damage;
		GameObject blockade = Hit(Get<TrafficSpawner>("BlockadeSpawner").spawnObject[0]);
		Assert.Equal(damage + 2, Car.damage);
		Assert.Equal("blockade_hit", blockade.GetComponent<SpriteRenderer>().sprite.name);
		// A blockade adds 2 damage, changes sprite and disables its collider, so it cannot hit a
		// second time.
		Assert.False(blockade.GetComponent<BoxCollider2D>().enabled);
	}

	[Fact]
	public void PauseStopsTimeAndAsksBeforeLeaving ()
	{
		Play(0);
		Tap("PauseButton");
		float fuel = Car.fuelCount;
		// The hit made while paused is held back. Damage stays 0 and fuel does not drain until the
		// game is resumed, and then damage becomes 1.
		Hit(Spawner.spawnObject[0]);
		Run("wait 60");
		Assert.True(Time.timeScale == 0 && Car.fuelCount == fuel && Car.damage == 0 && Shown("ResumeButton") && Shown("MenuButton") && Shown("PauseExitButton"));
		Tap("ResumeButton");
		Run("wait 1");
		Assert.True(Time.timeScale == 1 && Stats.gameState == 0 && Car.fuelCount < fuel && Car.damage == 1 && !Shown("ResumeButton"));
		Tap("PauseButton");
		Tap("MenuButton");
		// MenuButton asks for confirmation first. PauseNo goes back to the pause buttons, and
		// PauseYes leaves with time scale back at 1.
		Assert.True(Shown("AreYouSure") && Shown("PauseYes") && !Shown("MenuButton"));
		Tap("PauseNo");
		Assert.True(Shown("ResumeButton") && Shown("MenuButton") && !Shown("AreYouSure"));
		Tap("MenuButton");
		Tap("PauseYes");
		Assert.True(Engine.sceneName == "MainMenu" && Time.timeScale == 1);

		Play(0);
		Tap("PauseButton");
		// The exit button asks the same question, and confirming it sets Engine.quit.
		Tap("PauseExitButton");
		Tap("PauseYes");
		Assert.True(Engine.quit);
	}
}
