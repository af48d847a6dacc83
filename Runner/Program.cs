// The start: plays the engine's host. It registers the scenes, loads scene 0, runs frames of 1/60 s
// and takes typed commands (tap, hold, tilt, wait, screen, quit), one a line; '#' starts a comment.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
	public static void Main ()
	{
		Start();
		string line;
		// The loop ends at end of input, on "quit", or once a script has set Engine.quit through
		// Application.Quit. Text after '#' is dropped, so "wait 5 # pause" runs as "wait 5".
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			line = line.Split('#')[0].Trim();
			if (line == "quit")
				break;
			Console.Write(Command(line));
		}
	}

	public static void Start ()
	{
		// Scenes are registered only once, so a second Start reloads scene 0 without adding
		// duplicates.
		if (Engine.scenes.Count == 0)
			Scenes.Register();
		Engine.Load(0);
		// One frame runs here so that Awake and Start of the first scene have run before the first
		// command.
		Engine.Frame();
	}

	public static string Command (string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";
		if (!new[] { "tap", "hold", "tilt", "wait", "screen" }.Contains(words[0]))
			return "unknown command: " + words[0] + "\n";
		// Every word after the command must parse as an invariant-culture float, or
		// FormatException ends the run.
		float[] n = words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
		switch (words[0]) {
		case "tap":
			Frames(1, TouchPhase.Began, n);
			Frames(1, TouchPhase.Ended, n);
			break;
		case "hold":
			// The first number is the frame count and the rest are x, y pairs. "hold 30 100 200"
			// gives Began for 1 frame, Stationary for 29 and Ended for 1, which is 31 frames in
			// all.
			float[] fingers = n.Skip(1).ToArray();
			Frames(1, TouchPhase.Began, fingers);
			Frames((int)n[0] - 1, TouchPhase.Stationary, fingers);
			Frames(1, TouchPhase.Ended, fingers);
			break;
		case "tilt":
			Input.acceleration = new Vector3(n[0], 0, 0);
			break;
		case "wait":
			Frames((int)n[0], TouchPhase.Ended, new float[0]);
			break;
		case "screen":
			return Screen();
		}
		return "";
	}

	static void Frames (int count, TouchPhase phase, float[] xy)
	{
		for (int i = 0; i < count && !Engine.quit; i++) {
			Input.touches = Enumerable.Range(0, xy.Length / 2).Select(f => new Touch { position = new Vector2(xy[2 * f], xy[2 * f + 1]), phase = phase }).ToArray();
			Engine.Frame();
		}
		// Touches are cleared so that the commands that follow see no fingers.
		Input.touches = new Touch[0];
	}

	static string Screen ()
	{
		var s = new StringBuilder(Engine.sceneName + "\n");
		foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy)) {
			foreach (Component c in o.components) {
				if (c is GUITexture)
					s.AppendLine(c.ToString());
				else if (c is GUIText)
					s.AppendLine("text " + o.name + ": " + ((GUIText)c).text);
				else if (c is TextMesh)
					s.AppendLine("text " + o.name + ": " + ((TextMesh)c).text);
				else if (c is SpriteRenderer && ((SpriteRenderer)c).sprite != null)
					s.AppendLine(string.Format(CultureInfo.InvariantCulture, "sprite {0} ({1:0.##}, {2:0.##}) {3}", o.name, o.transform.position.x, o.transform.position.y, ((SpriteRenderer)c).sprite.name));
			}
		}
		return s.ToString();
	}
}
