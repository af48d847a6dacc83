/*
 * Checks the sign-in gate of the game services object: while signed out, scores and achievements
 * are dropped and the user name is a placeholder. After authenticateUser they are kept and shown
 * in the UI output. Saved game state can be read back from slot 0, and reading slot 7 fails.
 */
using Xunit;

public class GameServicesTests : GameTest
{
	/// <summary>
	/// The services object is fetched once per test instance. Its signed-in state outlives a test
	/// unless cleared.
	/// </summary>
	readonly gameServicesManager services = gameServicesManager.getInstance();

	public GameServicesTests ()
	{
		// Signing out right after startup makes every test begin signed out, whatever an earlier
		// test left behind.
		Start();
		services.signOutUser();
	}

	[Fact]
	public void SignInLoadsAchievementsAndSignOutEndsIt ()
	{
		Assert.Equal("g+ user not loggedIn ", services.getUserName());
		Assert.Contains("Loaded Achievement Description", Output(services.authenticateUser));
		Assert.True(services.isUserLoggedIn());
		Assert.Equal(System.Environment.UserName, services.getUserName());
		services.signOutUser();
		Assert.False(services.isUserLoggedIn());
	}

	[Fact]
	public void ScoresPostedOnlyWhenSignedIn ()
	{
		services.postScoreToLeaderboard("board", 12345);
		services.authenticateUser();
		services.postScoreToLeaderboard("board", 678);
		// Both UI calls are captured into one string, so the 12345 posted before sign-in must be
		// missing from each of them.
		string shown = Output(services.showLeaderBoardUI) + Output(() => services.showSpecificLeaderBoard("board"));
		Assert.Contains("leaderboard board: 678", shown);
		Assert.DoesNotContain("12345", shown);
	}

	[Fact]
	public void AchievementsUnlockOnlyWhenSignedIn ()
	{
		Assert.Equal("", Output(() => services.unlockAchievement("first")));
		services.authenticateUser();
		Assert.Contains("Achievement Unlocked!", Output(() => services.unlockAchievement("second")));
		string shown = Output(services.showAchievementsUI);
		Assert.Contains("second 100%", shown);
		Assert.DoesNotContain("first", shown);
	}

	[Fact]
	public void SavedStateLoadsBackAndAnEmptySlotFails ()
	{
		Assert.Equal("", Output(services.saveGameState));
		Assert.Contains("dataLoaded: some data to be saved in Google Cloud", Output(() => services.loadGameState(0)));
		Assert.Contains("data Loading failed", Output(() => services.loadGameState(7)));
	}
}
