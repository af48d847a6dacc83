// Stand-in for the Unity engine (Unity 4 API): the members that the game's scripts and the Runner call.
// Engine holds the scene, runs the frames (input, Awake, Start, Update, coroutines, 2D contacts,
// destroys, level load) and is driven by the Runner, which plays the engine's host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		public static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		public static string sceneName;
		public static bool quit;
		internal static int pendingLoad = -1;
		internal static List<GameObject> destroyed = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		// What an outside service answers on the next frame, after the call that asked has returned.
		internal static Action nextFrame;

		public static void AddScene (string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		// Keeps the object and its children out of the scene: a prefab, never updated.
		public static GameObject Prefab (GameObject g)
		{
			foreach (GameObject o in g.Tree())
				objects.Remove(o);
			return g;
		}

		public static void Load (int index)
		{
			foreach (GameObject o in objects)
				o.destroyed = true;
			objects.Clear();
			coroutines.Clear();
			touching.Clear();
			destroyed.Clear();
			Time.timeSinceLevelLoad = 0;
			sceneName = scenes[index].Key;
			scenes[index].Value();
			foreach (Component c in objects.SelectMany(o => o.components))
				foreach (FieldInfo f in c.GetType().GetFields())
					if (f.FieldType.IsArray && f.GetValue(c) == null)
						f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
		}

		public static void Frame ()
		{
			// Each frame lasts 1/60 s times timeScale, not the measured frame time that Unity
			// uses.
			Time.deltaTime = Time.timeScale / 60f;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Action answers = nextFrame;
			nextFrame = null;
			if (answers != null)
				answers();
			List<MonoBehaviour> scripts = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour s in scripts) {
				// Awake comes only at the next Frame, even for a copy from Instantiate, whereas
				// Unity calls Awake on an active object while Instantiate runs.
				if (!s.awoken && Live(s.gameObject)) {
					s.awoken = true;
					Send(s, "Awake");
				}
			}
			foreach (MonoBehaviour s in scripts) {
				if (!s.started && s.enabled && Live(s.gameObject)) {
					s.started = true;
					Send(s, "Start");
				}
			}
			foreach (MonoBehaviour s in scripts) {
				if (s.started && s.enabled && Live(s.gameObject))
					Send(s, "Update");
			}
			foreach (Coroutine c in coroutines.ToList())
				if (c.resumeAt - Time.timeSinceLevelLoad < 0.001f)
					c.Step();
			// Contacts are found after Update and coroutines, and only enter messages are sent,
			// never stay or exit. Unity runs 2D physics and its contact messages before Update.
			if (Time.timeScale > 0)
				Contacts();
			foreach (GameObject g in destroyed.ToList())
				foreach (GameObject o in g.Tree()) {
					o.destroyed = true;
					objects.Remove(o);
				}
			destroyed.Clear();
			coroutines.RemoveAll(c => c.owner.gameObject.destroyed);
			if (pendingLoad >= 0) {
				int index = pendingLoad;
				pendingLoad = -1;
				Load(index);
			}
		}

		static bool Live (GameObject g)
		{
			return !g.destroyed && g.activeInHierarchy;
		}

		static void Contacts ()
		{
			List<BoxCollider2D> boxes = objects.Where(Live).SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(b => b.enabled).ToList();
			var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < boxes.Count; i++) {
				for (int j = i + 1; j < boxes.Count; j++) {
					BoxCollider2D a = boxes[i], b = boxes[j];
					int la = Math.Min(a.gameObject.layer, b.gameObject.layer), lb = Math.Max(a.gameObject.layer, b.gameObject.layer);
					Vector3 pa = a.transform.position, pb = b.transform.position;
					// Boxes are axis-aligned and centred on the transform, with no rotation, scale
					// or offset, and any two boxes can meet. Unity needs a Rigidbody2D on one of
					// the two.
					if (ignoredLayers.Contains((la, lb)) || Math.Abs(pa.x - pb.x) * 2 >= a.size.x + b.size.x || Math.Abs(pa.y - pb.y) * 2 >= a.size.y + b.size.y)
						continue;
					now.Add((a, b));
					if (touching.Contains((a, b)))
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					Tell(a, b, trigger);
					Tell(b, a, trigger);
				}
			}
			touching = now;
		}

		static void Tell (BoxCollider2D self, BoxCollider2D other, bool trigger)
		{
			if (!Live(self.gameObject))
				return;
			foreach (MonoBehaviour s in self.gameObject.components.OfType<MonoBehaviour>().ToList()) {
				if (trigger)
					Send(s, "OnTriggerEnter2D", other);
				else
					Send(s, "OnCollisionEnter2D", new Collision2D { collider = other });
			}
		}

		internal static void Send (Component c, string method, object arg = null)
		{
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null);
		}
	}

	public class Object
	{
		public string name;

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			// The cast makes a component argument throw, whereas Unity also copies from a
			// component. Field values are copied as they are, so a reference to part of the source
			// still points at the source, unlike Unity, which redirects it to the copy.
			GameObject copy = Copy((GameObject)original, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject Copy (GameObject source, Transform parent)
		{
			GameObject g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			g.SetActive(source.activeSelf);
			g.transform.parent = parent;
			g.transform.localPosition = source.transform.localPosition;
			foreach (Component c in source.components.Where(c => !(c is Transform))) {
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, f.GetValue(c));
				n.gameObject = g;
				g.components.Add(n);
			}
			foreach (Transform child in source.transform.children)
				Copy(child.gameObject, g.transform);
			return g;
		}

		public static void Destroy (Object obj)
		{
			// A component passed here throws on the cast, whereas Unity removes just that
			// component.
			Engine.destroyed.Add((GameObject)obj);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public List<Component> components = new List<Component>();
		internal bool destroyed;
		bool active = true;

		public GameObject (string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// No OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive (bool value)
		{
			active = value;
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T> () where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		internal IEnumerable<GameObject> Tree ()
		{
			return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, started;

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		internal Vector3 localPosition;
		public Vector3 eulerAngles;
		public Quaternion rotation;
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		public Vector3 position {
			// The world position is the sum of the local offsets, ignoring the parents' rotation
			// and scale, which Unity applies.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public void Translate (float x, float y, float z)
		{
			localPosition = localPosition + new Vector3(x, y, z);
		}

		public Transform GetChild (int index)
		{
			return children[index];
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;

		internal void Step ()
		{
			if (!routine.MoveNext())
				Engine.coroutines.Remove(this);
			else
				resumeAt = Time.timeSinceLevelLoad + (routine.Current is WaitForSeconds w ? w.seconds : 0);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Texture : Object { }
	public class Sprite : Object { }
	public class AudioClip : Object { }

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
		public Texture texture;
		Color? tint;

		public Color color { get { return tint ?? Color.gray; } set { tint = value; } }

		Rect pixelRect {
			get {
				Vector3 p = transform.position;
				return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
			}
		}

		public bool HitTest (Vector2 point)
		{
			Rect r = pixelRect;
			return point.x >= r.x && point.x < r.x + r.width && point.y >= r.y && point.y < r.y + r.height;
		}

		public override string ToString ()
		{
			Rect r = pixelRect;
			return string.Format(CultureInfo.InvariantCulture, "texture {0} ({1:0.#}, {2:0.#}, {3:0.#}, {4:0.#}) {5}{6}", gameObject.name, r.x, r.y, r.width, r.height, texture == null ? "none" : texture.name, tint == null ? "" : " " + tint);
		}
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot (AudioClip clip)
		{
			Console.WriteLine("sound: " + clip.name);
		}
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public bool isTrigger;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics2D
	{
		public static void IgnoreLayerCollision (int layer1, int layer2, bool ignore = true)
		{
			var pair = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
			if (ignore)
				Engine.ignoredLayers.Add(pair);
			else
				Engine.ignoredLayers.Remove(pair);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	public struct Quaternion { }

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }

		public override string ToString ()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
		}
	}

	public static class Mathf
	{
		public static float Lerp (float a, float b, float t)
		{
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}

		public static int RoundToInt (float f)
		{
			return (int)Math.Round(f);
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int Range (int min, int max)
		{
			return random.Next(min, max);
		}

		public static float Range (float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed, whereas Unity reports the size of the display.
		/// </summary>
		public static int width { get { return 480; } }
		public static int height { get { return 800; } }
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch (int index)
		{
			return touches[index];
		}

		public static bool GetMouseButton (int button)
		{
			// The button number is ignored, and any touch not yet Ended counts as pressed, whereas
			// Unity checks the given button.
			return touches.Any(t => t.phase != TouchPhase.Ended);
		}
	}

	public static class Handheld
	{
		public static void Vibrate ()
		{
			Console.WriteLine("vibrate");
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> prefs;

		static string Path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt"; } }

		static Dictionary<string, int> Prefs {
			get {
				if (prefs == null)
					prefs = File.Exists(Path) ? File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
				return prefs;
			}
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			return Prefs.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			Prefs[key] = value;
		}

		public static void Save ()
		{
			File.WriteAllLines(Path, Prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Application
	{
		public static void LoadLevel (string name)
		{
			Engine.pendingLoad = Engine.scenes.FindIndex(s => s.Key == name);
		}

		public static void LoadLevel (int index)
		{
			Engine.pendingLoad = index;
		}

		public static void Quit ()
		{
			Engine.quit = true;
		}
	}

	public static class Social
	{
		public static SocialPlatforms.ISocialPlatform Active;

		public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }
		public static void LoadAchievements (Action<SocialPlatforms.IAchievement[]> callback) { Active.LoadAchievements(callback); }
		public static void LoadAchievementDescriptions (Action<SocialPlatforms.IAchievementDescription[]> callback) { Active.LoadAchievementDescriptions(callback); }
		public static void ShowLeaderboardUI () { Active.ShowLeaderboardUI(); }
		public static void ShowAchievementsUI () { Active.ShowAchievementsUI(); }
		public static void ReportScore (long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress (string achievement, double progress, Action<bool> callback) { Active.ReportProgress(achievement, progress, callback); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadAchievements (Action<IAchievement[]> callback);
		void LoadAchievementDescriptions (Action<IAchievementDescription[]> callback);
		void ShowLeaderboardUI ();
		void ShowAchievementsUI ();
		void ReportScore (long score, string board, Action<bool> callback);
		void ReportProgress (string achievement, double progress, Action<bool> callback);
	}

	public interface ILocalUser
	{
		void Authenticate (Action<bool> callback);
		bool authenticated { get; }
		string userName { get; }
	}

	public interface IAchievement { }
	public interface IAchievementDescription { }
}
