/*
 * Covers the main menu from a fresh start. Startup output shows textures resized to the screen,
 * the coin count and requests for products and ads. The menu's buttons open sub-menus, level
 * loading is limited by completedLevels, purchase callbacks add coins, ads and levels, and Google
 * Play calls sign in first when needed. Most checks tap buttons by their screen position through
 * GameTest.Tap. The paid-purchase test calls the menu's callback directly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
	static MainMenuScript Menu { get { return Get<MainMenuScript>("Menu"); } }

	[Fact]
	public void OpeningSizesTexturesShowsCoinsAndAsksForProductsAndAds ()
	{
		string log = Output(() => Start("coins=40"));
		Assert.Equal("Coins : 40", Get<GUIText>("CoinCount").text);
		Assert.Equal(186.8f, Get<GUITexture>("RaceButton").pixelInset.width, 1);
		Assert.Equal(480, Get<GUITexture>("Instructions").pixelInset.width);
		Assert.Contains("productId: story", log);
		Assert.Contains("Chartboost: show interstitial", log);
		Assert.Contains("AdMob: create banner smartBanner at TopCenter", log);
		// The first frame after startup must produce exactly these two lines, in this order.
		Assert.Equal("didFailToLoadInterstitial: NoAdToShow at location Default\nAdMob: display interstitial\n", Output(() => Run("wait 1")));
	}

	[Fact]
	public void StoryOpensLevelsWhereOnlyUnlockedLevelsLoad ()
	{
		Start("completedLevels=2");
		Tap("StoryButton");
		Assert.True(Shown("Level1Button") && Shown("BackButton") && !Shown("RaceButton"));
		// The third underscore-separated part of each button's texture name is its color. With
		// completedLevels=2, levels 1 to 3 are green and 4 to 6 are red.
		Assert.Equal(new[] { "green", "green", "green", "red", "red", "red" }, Menu.levelSelectionButtons.Select(b => b.texture.name.Split('_')[2]));
		// Tapping a red level leaves the game in the menu scene, and a green one loads that level.
		Tap("Level4Button");
		Assert.Equal("MainMenu", Engine.sceneName);
		Tap("Level3Button");
		Assert.Equal("Level_3", Engine.sceneName);
	}

	[Fact]
	public void AllLevelsCompletedTurnsEveryButtonGreenAndStartGoesOn ()
	{
		// toMain=1 makes startup open the level list directly.
		string log = Output(() => Start("completedLevels=6", "toMain=1"));
		Assert.All(Menu.levelSelectionButtons, b => Assert.EndsWith("green", b.texture.name));
		Assert.True(Shown("LevelsMenu"));
		Assert.Contains("create banner", log);
	}

	[Fact]
	public void HowToAndAboutOpenAndAnyTapReturns ()
	{
		Start();
		foreach (string button in new[] { "HowToButton", "PepperButton" }) {
			Tap(button);
			Assert.False(Shown("MainMenu"));
			Assert.True(Shown(button == "HowToButton" ? "Instructions" : "AboutUs"));
			// While the instructions or about screen covers the menu, a tap at RaceButton's
			// position only closes the overlay and does not start a race.
			Tap("RaceButton");
			Assert.True(Shown("MainMenu") && Engine.sceneName == "MainMenu");
		}
	}

	[Fact]
	public void SettingsToggleTheAccelerometerForTheNextLevel ()
	{
		Start();
		Tap("SettingsButton");
		Assert.Equal("accelerometer_on", Get<GUITexture>("AccelerometerIndicator").texture.name);
		Tap("AccelerometerToggle");
		Assert.Equal("accelerometer_off", Get<GUITexture>("AccelerometerIndicator").texture.name);
		// The setting is written to the PlayerPrefs file at once, so a race started afterwards
		// shows the steering buttons.
		Assert.Contains("accelerometer=0", File.ReadAllText(System.Environment.GetEnvironmentVariable("PLAYERPREFS")));
		Tap("BackButton");
		Tap("RaceButton");
		Run("wait 1");
		Assert.True(Shown("LeftButton") && Shown("RightButton"));
	}

	[Fact]
	public void PurchasesAreAskedForAndUnpaidGiveNothing ()
	{
		Start();
		Tap("InappButton");
		Assert.True(Shown("PurchaseScreen"));
		string log = Output(() => {
			foreach (string b in new[] { "Purchase100Coins", "Purchase250Coins", "Purchase450Coins", "Purchase1000Coins", "RemoveAds", "UnlockStory" })
				Tap(b);
		});
		// Each of the six purchases must print "not paid" once, and none may change coins, ads or
		// completed levels.
		Assert.Equal(6, log.Split("not paid").Length - 1);
		Assert.Equal(0, PlayerPrefs.GetInt("coins") + PlayerPrefs.GetInt("showAds") + PlayerPrefs.GetInt("completedLevels"));
	}

	[Fact]
	public void PaidPurchasesGiveCoinsAdsAndStory ()
	{
		Start();
		foreach (string id in new[] { "100coins", "250coins", "450coins", "1000coins", "ads", "story", "unknown" })
			Menu.CallbackFromPurchases(true, null, id);
		Assert.Equal(1800, PlayerPrefs.GetInt("coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("showAds"));
		Assert.Equal(5, PlayerPrefs.GetInt("completedLevels"));
	}

	[Fact]
	public void BackReturnsFromEverySubMenu ()
	{
		Start();
		foreach (string button in new[] { "StoryButton", "SettingsButton", "InappButton" }) {
			Tap(button);
			Tap("BackButton");
			Assert.True(Shown("MainMenu"));
			Assert.False(Shown("BackButton") || Shown("LevelsMenu") || Shown("AccelerometerMenu") || Shown("PurchaseMenu"));
		}
	}

	[Fact]
	public void ExitEndsTheProgram ()
	{
		Start();
		Tap("ExitButton");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void GooglePlusHighScoreAndAchievementsSignInFirst ()
	{
		Start();
		gameServicesManager services = gameServicesManager.getInstance();
		services.signOutUser();
		// While signed out, the first tap only signs in. The second tap then shows the
		// leaderboards.
		Assert.DoesNotContain("leaderboards", Output(() => Tap("HighScoreButton")));
		Assert.True(services.isUserLoggedIn());
		Assert.Contains("leaderboards", Output(() => Tap("HighScoreButton")));
		services.signOutUser();
		Tap("GooglePlusButton");
		Assert.True(services.isUserLoggedIn());
		// Once the player is signed in, Google Plus does not authenticate again.
		Assert.DoesNotContain("Authenticating", Output(() => Tap("GooglePlusButton")));
		services.signOutUser();
		Tap("AchievementsButton");
		Assert.Contains("achievements:", Output(() => Tap("AchievementsButton")));
	}

	[Fact]
	public void ComingBackFromAStoryLevelOpensTheLevelMenu ()
	{
		Start("toMain=1");
		Assert.True(Shown("LevelsMenu") && Shown("BackButton") && !Shown("MainMenu"));
		// Opening the level list from toMain resets the key to 0. The default of 5 shows the key
		// was written, not missing.
		Assert.Equal(0, PlayerPrefs.GetInt("toMain", 5));
		Assert.Equal("level_2_red", Get<GUITexture>("Level2Button").texture.name);
		Tap("Level1Button");
		Assert.Equal("Level_1", Engine.sceneName);
	}
}
