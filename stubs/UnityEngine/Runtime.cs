// Stand-in for the engine's runtime services: Time, Input, Screen, Application, PlayerPrefs,
// Resources and Random. Host.cs advances them; PlayerPrefs keep a real file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, unscaledTime, unscaledDeltaTime;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount;

		internal static void BeginFrame (float _seconds)
		{
			frameCount++;
			unscaledDeltaTime = _seconds;
			unscaledTime += _seconds;
			deltaTime = _seconds * timeScale;
			time += deltaTime;
		}

		internal static void Reset ()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
			timeScale = 1;
			frameCount = 0;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>The mouse as the host moves it; this stand-in has no touch screen (touchCount is 0).</summary>
	public static class Input
	{
		static bool held, down, up;

		public static Vector3 mousePosition;

		public static int touchCount { get { return 0; } }

		public static Touch GetTouch (int _index)
		{
			throw new ArgumentOutOfRangeException ("_index", "no touches on this host");
		}

		public static bool GetMouseButton (int _button)
		{
			return _button == 0 && held;
		}

		public static bool GetMouseButtonDown (int _button)
		{
			return _button == 0 && down;
		}

		public static bool GetMouseButtonUp (int _button)
		{
			return _button == 0 && up;
		}

		/// <summary>Host: presses (true) or releases (false) the left button at a screen point, for the next frame.</summary>
		public static void SetMouse (Vector2 _position, bool _pressed)
		{
			mousePosition = _position;
			down |= _pressed && !held;
			up |= !_pressed && held;
			held = _pressed;
		}

		internal static void EndFrame ()
		{
			down = up = false;
		}

		internal static void Reset ()
		{
			held = down = up = false;
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width = 640, height = 1136;

		public static void SetResolution (int _width, int _height, bool _fullscreen)
		{
			width = _width;
			height = _height;
		}
	}

	public static class Application
	{
		/// <summary>Opening a link is left to the host: it is logged.</summary>
		public static void OpenURL (string _url)
		{
			Host.Report ("url", "opened " + _url);
		}
	}

	/// <summary>Saved settings in a text file: PLAYERPREFS_FILE chooses it, else PlayerPrefs.txt in the working folder.</summary>
	public static class PlayerPrefs
	{
		public static string path = Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string> ();
					if (File.Exists (path)) {
						foreach (string line in File.ReadAllLines (path)) {
							int tab = line.IndexOf ('\t');
							if (tab > 0) {
								values [line.Substring (0, tab)] = line.Substring (tab + 1).Replace ("\\n", "\n");
							}
						}
					}
				}
				return values;
			}
		}

		internal static void Reset ()
		{
			values = null;
		}

		public static bool HasKey (string _key)
		{
			return Values.ContainsKey (_key);
		}

		public static int GetInt (string _key, int _default = 0)
		{
			string value;
			return Values.TryGetValue (_key, out value) ? int.Parse (value, CultureInfo.InvariantCulture) : _default;
		}

		public static float GetFloat (string _key, float _default = 0)
		{
			string value;
			return Values.TryGetValue (_key, out value) ? float.Parse (value, CultureInfo.InvariantCulture) : _default;
		}

		public static string GetString (string _key, string _default = "")
		{
			string value;
			return Values.TryGetValue (_key, out value) ? value : _default;
		}

		public static void SetInt (string _key, int _value)
		{
			Values [_key] = _value.ToString (CultureInfo.InvariantCulture);
		}

		public static void SetFloat (string _key, float _value)
		{
			Values [_key] = _value.ToString ("R", CultureInfo.InvariantCulture);
		}

		public static void SetString (string _key, string _value)
		{
			Values [_key] = _value;
		}

		public static void Save ()
		{
			List<string> lines = new List<string> ();
			foreach (KeyValuePair<string, string> pair in Values) {
				lines.Add (pair.Key + "\t" + pair.Value.Replace ("\n", "\\n"));
			}
			File.WriteAllLines (path, lines);
		}
	}

	public sealed class TextAsset : Object
	{
		public string text;
	}

	/// <summary>Assets by path: prefabs from builders the host registers, text files from the game's
	/// Resources folder, and a blank placeholder for every sprite and sound (the art is not here).</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>> ();
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object> ();
		static readonly Dictionary<string, Sprite[]> sheets = new Dictionary<string, Sprite[]> ();

		/// <summary>Frames in every blank sprite sheet: enough for the largest index a script asks.</summary>
		public const int sheetFrames = 4;

		public static void RegisterPrefab (string _path, Func<GameObject> _builder)
		{
			builders [_path] = _builder;
		}

		internal static void Reset ()
		{
			builders.Clear ();
			loaded.Clear ();
			sheets.Clear ();
		}

		public static Object Load (string _path)
		{
			return Load (_path, typeof(AudioClip));
		}

		public static T Load<T> (string _path) where T : Object
		{
			return Load (_path, typeof(T)) as T;
		}

		static Object Load (string _path, Type _placeholder)
		{
			Object asset;
			if (loaded.TryGetValue (_path, out asset)) {
				return asset;
			}
			Func<GameObject> builder;
			string file = TextFile (_path);
			if (builders.TryGetValue (_path, out builder)) {
				asset = Host.BuildAsset (builder);
			} else if (file != null) {
				asset = new TextAsset { text = File.ReadAllText (file) };
			} else if (_placeholder == typeof(Sprite)) {
				asset = new Sprite ();
			} else if (_placeholder == typeof(AudioClip) || _placeholder == typeof(Object)) {
				asset = new AudioClip ();
			} else {
				return null;
			}
			asset.name = Path.GetFileName (_path);
			loaded [_path] = asset;
			return asset;
		}

		static string TextFile (string _path)
		{
			string directory = Path.Combine (AppContext.BaseDirectory, "Resources", Path.GetDirectoryName (_path) ?? string.Empty);
			if (!Directory.Exists (directory)) {
				return null;
			}
			string[] files = Directory.GetFiles (directory, Path.GetFileName (_path) + ".*");
			return files.Length > 0 ? files [0] : null;
		}

		public static T[] LoadAll<T> (string _path) where T : Object
		{
			Sprite[] sheet;
			if (!sheets.TryGetValue (_path, out sheet)) {
				sheet = new Sprite[sheetFrames];
				for (int i = 0; i < sheetFrames; i++) {
					sheet [i] = new Sprite ();
					sheet [i].name = Path.GetFileName (_path) + "_" + i;
				}
				sheets [_path] = sheet;
			}
			return sheet as T[];
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random ();

		public static void InitState (int _seed)
		{
			generator = new System.Random (_seed);
		}

		public static float value { get { return (float)generator.NextDouble (); } }

		/// <summary>A float between the bounds, both included.</summary>
		public static float Range (float _min, float _max)
		{
			return _min + (float)generator.NextDouble () * (_max - _min);
		}

		/// <summary>An int from min up to, not including, max (min when they meet).</summary>
		public static int Range (int _min, int _max)
		{
			return _max <= _min ? _min : generator.Next (_min, _max);
		}
	}
}
