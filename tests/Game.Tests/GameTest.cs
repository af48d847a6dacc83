/*
 * Base for the game tests. Each test gets a new PlayerPrefs file and reset static state, then
 * starts the program and drives it only through Program.Command strings. Start, Run, Find and Tap
 * build on each other: Tap looks up a button with Get, turns its on-screen rectangle into
 * coordinates and sends them through Run. Output captures whatever an action writes to the
 * console.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ChartboostSDK;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the Runner does, on a fresh PlayerPrefs file.
public abstract class GameTest
{
	protected GameTest ()
	{
		// Each instance points PLAYERPREFS at a new temp file named by a Guid, so saved values
		// never carry over from another test.
		Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs"));
		// These private static fields are cleared by reflection so that values kept in them by an
		// earlier test in the same process do not reach this one.
		typeof(PlayerPrefs).GetField("prefs", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(Chartboost).GetField("didFailToLoadInterstitial", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Input.acceleration = new Vector3(0, 0, 0);
	}

	// A fresh start of the program, on the PlayerPrefs that the test has so far.
	protected static void Start (params string[] prefs)
	{
		GameStatistics.DestroyInstance();
		Engine.quit = false;
		// Each entry must be "key=integer". For example, "coins=40" becomes SetInt("coins", 40). A
		// non-integer value makes int.Parse throw. Later entries for the same key overwrite
		// earlier ones.
		foreach (string p in prefs)
			PlayerPrefs.SetInt(p.Split('=')[0], int.Parse(p.Split('=')[1]));
		Program.Start();
	}

	protected static string Run (params string[] commands)
	{
		return string.Concat(commands.Select(Program.Command));
	}

	protected static GameObject Find (string name)
	{
		// Returns null when no object has the name, so Get and Shown then throw instead of
		// returning false.
		return Engine.objects.FirstOrDefault(o => o.name == name);
	}

	protected static T Get<T> (string name) where T : Component
	{
		return Find(name).GetComponent<T>();
	}

	protected static string Tap (string button, string command = "tap")
	{
		GUITexture t = Get<GUITexture>(button);
		Vector3 p = t.transform.position;
		// Converts the texture's position to pixels by scaling x by 480 and y by 800, then adds
		// the centre of its pixel inset. For example, position (0, 0) with inset (48, 560, 186.8,
		// 96.7) gives "tap 141.4 608.35". Invariant formatting keeps the decimal point a dot.
		return Run(FormattableString.Invariant($"{command} {p.x * 480 + t.pixelInset.x + t.pixelInset.width / 2} {p.y * 800 + t.pixelInset.y + t.pixelInset.height / 2}"));
	}

	protected static bool Shown (string name)
	{
		return Find(name).activeInHierarchy;
	}

	protected static string Output (Action act)
	{
		TextWriter old = Console.Out;
		var s = new StringWriter();
		Console.SetOut(s);
		// The finally block puts the old writer back even if the action throws. Otherwise later
		// tests would write into a dead StringWriter.
		try {
			act();
		} finally {
			Console.SetOut(old);
		}
		return s.ToString();
	}
}
