/*
 * Checks a whole start: the "screen" command lists the menu's textures and texts, unknown commands
 * are reported, and a race started from the menu moves the car and drains fuel.
 */
using UnityEngine;
using Xunit;

public class StartTest : GameTest
{
	[Fact]
	public void MenuShowsThenRaceDrivesTheCar ()
	{
		Start();
		string menu = Run("screen");
		Assert.Contains("texture RaceButton (48, 560, 186.8, 96.7) race_button", menu);
		Assert.Contains("text CoinCount: Coins : 0", menu);
		Assert.Equal("unknown command: echo\n", Run("echo =x"));
		Tap("RaceButton");
		Run("wait 120");
		Assert.Equal("Arcade_level", Engine.sceneName);
		Assert.True(Find("Player").transform.position.y > 1);
		Assert.True(Get<GUITexture>("FuelFill").pixelInset.width < 210);
	}
}
