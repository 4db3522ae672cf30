// Stand-in for the Unity engine: input, time, camera, renderers, sound, prefs, resources, application, scenes and Social.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public enum KeyCode { None, Space, Escape, UpArrow, DownArrow, RightArrow, LeftArrow }

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		internal static bool nextMouse;
		internal static Vector3 nextPosition;
		static bool mouse, lastMouse;

		internal static void next()
		{
			lastKeys = keys;
			keys = new HashSet<KeyCode>(nextKeys);
			lastMouse = mouse;
			mouse = nextMouse;
			mousePosition = nextPosition;
		}

		internal static void reset()
		{
			nextKeys.Clear();
			keys.Clear();
			lastKeys.Clear();
			nextMouse = mouse = lastMouse = false;
		}

		public static Vector3 mousePosition { get; private set; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		/// <summary>
		/// Ignores which button is asked for; Unity tells the buttons apart.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return mouse && !lastMouse; }
		public static bool GetMouseButton(int button) { return mouse; }
		public static bool GetMouseButtonUp(int button) { return !mouse && lastMouse; }
		/// <summary>
		/// The mouse counts as one touch here; in Unity a mouse press is no touch.
		/// </summary>
		public static int touchCount { get { return mouse ? 1 : 0; } }
		public static Touch[] touches { get { return mouse ? new[] { new Touch { position = mousePosition } } : new Touch[0]; } }
	}

	public static class Time
	{
		public static float deltaTime { get { return Host.frameTime; } }
	}

	/// <summary>An orthographic camera on a fixed 800 x 450 screen.</summary>
	public class Camera : Behaviour
	{
		public const float screenWidth = 800, screenHeight = 450;
		public float orthographicSize = 5;
		public Color backgroundColor;
		public float aspect { get { return screenWidth / screenHeight; } }

		public static Camera main
		{
			get { return Host.objects.Where(x => x.tag == "MainCamera" && x.activeInHierarchy).Select(x => x.GetComponent<Camera>()).FirstOrDefault(); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / screenWidth - .5f) * 2 * orthographicSize * aspect,
				c.y + (p.y / screenHeight - .5f) * 2 * orthographicSize, c.z + p.z);
		}
	}

	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
		public Sprite sprite;
		public int sortingOrder;
	}

	public class Animator : Behaviour
	{
		Dictionary<string, int> ints = new Dictionary<string, int>();
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
		public void SetInteger(string name, int value) { ints[name] = value; }

		internal override Component copy()
		{
			Animator a = (Animator)base.copy();
			a.ints = new Dictionary<string, int>(ints);
			return a;
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>No sound: what would play is logged as "sound NAME" or "music NAME".</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() { Host.Log("music " + clip.name); }
		public void PlayOneShot(AudioClip clip) { Host.Log("sound " + clip.name); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>Kept in a file when path is set, so prefs last from one run to the next.</summary>
	public static class PlayerPrefs
	{
		public static string path;
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string loaded;

		static Dictionary<string, string> all()
		{
			if (path != null && loaded != path)
			{
				loaded = path;
				values = File.Exists(path) ? File.ReadAllLines(path).Select(x => x.Split('\t')).ToDictionary(x => x[0], x => x[1]) : new Dictionary<string, string>();
			}
			return values;
		}

		static void set(string key, string value)
		{
			// Tabs and line breaks in a value become spaces here, so the file stays one tab-split
			// line per key; Unity stores the string as given.
			all()[key] = value.Replace('\t', ' ').Replace('\n', ' ');
			if (path != null)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
				File.WriteAllLines(path, values.Select(x => x.Key + "\t" + x.Value));
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { string v; return all().TryGetValue(key, out v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static void SetInt(string key, int value) { set(key, value.ToString()); }
		public static string GetString(string key, string defaultValue = "") { string v; return all().TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { set(key, value); }
		/// <summary>
		/// Clears only the values in memory and leaves the file until the next set writes it;
		/// Unity's DeleteAll removes the keys from storage.
		/// </summary>
		public static void DeleteAll() { loaded = path; values = new Dictionary<string, string>(); }
	}

	/// <summary>Registered prefabs and sprites by name; text assets from the output's Resources folder.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			Object o;
			if (Host.resources.TryGetValue(path, out o))
			{
				return o;
			}
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return Host.resources.Where(x => x.Key.StartsWith(path + "/")).Select(x => x.Value).OfType<T>().ToArray();
		}
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static void OpenURL(string url) { Host.Log("open " + url); }
		/// <summary>
		/// Only logs and sets a flag for the host; Unity's Quit ends the player.
		/// </summary>
		public static void Quit() { Host.Log("quit"); Host.quit = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Social
	{
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadScene(string name) { Host.nextScene = name; }
	}
}
