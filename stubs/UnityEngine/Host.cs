// Stand-in for the engine's player loop: what a scene load and each frame do, in the engine's
// order. The start program (example/) and the tests drive it; the scripts never call it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		internal static readonly List<Object> destroyQueue = new List<Object> ();
		internal static bool loading, buildingAsset;
		static float fixedTimeLeft;

		/// <summary>Exceptions the scripts threw and engine errors, as the engine's console would log them.</summary>
		public static readonly List<string> errors = new List<string> ();

		/// <summary>What each outside service (audio, url, share, billing, ads, leaderboards, replays) last did.</summary>
		public static readonly SortedDictionary<string, string> lastActions = new SortedDictionary<string, string> ();

		public static IEnumerable<GameObject> Objects { get { return objects.ToArray (); } }

		public static void Report (string _service, string _what)
		{
			lastActions [_service] = _what;
		}

		public static void Error (string _message)
		{
			errors.Add (_message);
			Console.Error.WriteLine (_message);
		}

		/// <summary>Drops the scene and every engine state, as a fresh start of the player does.</summary>
		public static void Reset ()
		{
			objects.Clear ();
			coroutines.Clear ();
			destroyQueue.Clear ();
			errors.Clear ();
			lastActions.Clear ();
			loading = buildingAsset = false;
			fixedTimeLeft = 0;
			Time.Reset ();
			Input.Reset ();
			Physics2D.Reset ();
			Resources.Reset ();
			PlayerPrefs.Reset ();
			Everyplay.Reset ();
			Unibiller.Reset ();
		}

		/// <summary>Objects made between BeginLoad and EndLoad form the scene: none wakes before all are wired.</summary>
		public static void BeginLoad ()
		{
			loading = true;
		}

		/// <summary>Wakes the scene's objects in the order they were made.</summary>
		public static void EndLoad ()
		{
			loading = false;
			foreach (GameObject go in objects.ToArray ()) {
				Refresh (go, false);
			}
		}

		/// <summary>Builds a prefab asset: objects made inside the builder stay out of the scene.</summary>
		internal static GameObject BuildAsset (Func<GameObject> _builder)
		{
			bool building = buildingAsset;
			buildingAsset = true;
			try {
				return _builder ();
			} finally {
				buildingAsset = building;
			}
		}

		/// <summary>Calls Awake, OnEnable and OnDisable as an object's active state or a script's enabled flag now asks.</summary>
		internal static void Refresh (GameObject _go, bool _recursive = true)
		{
			if (loading || _go.isAsset || _go.destroyed) {
				return;
			}
			foreach (Component component in _go.components.ToArray ()) {
				MonoBehaviour script = component as MonoBehaviour;
				if (script != null) {
					if (_go.activeInHierarchy && !script.awoken) {
						script.awoken = true;
						script.Send ("Awake");
					}
					bool enable = _go.activeInHierarchy && script.enabled;
					if (enable && !script.enabledCalled) {
						script.enabledCalled = true;
						script.Send ("OnEnable");
					} else if (!enable && script.enabledCalled) {
						script.enabledCalled = false;
						script.Send ("OnDisable");
					}
				}
				Rigidbody2D body = component as Rigidbody2D;
				if (body != null && !_go.activeInHierarchy) {
					body.velocity = Vector2.zero;
					body.angularVelocity = 0;
				}
			}
			if (!_go.activeInHierarchy) {
				foreach (Coroutine coroutine in coroutines) {
					if (coroutine.owner.gameObject == _go) {
						coroutine.done = true;
					}
				}
			}
			if (_recursive) {
				foreach (Transform child in _go.transform.children.ToArray ()) {
					Refresh (child.gameObject);
				}
			}
		}

		static List<MonoBehaviour> Scripts ()
		{
			List<MonoBehaviour> scripts = new List<MonoBehaviour> ();
			foreach (GameObject go in objects.ToArray ()) {
				foreach (Component component in go.components) {
					if (component is MonoBehaviour) {
						scripts.Add ((MonoBehaviour)component);
					}
				}
			}
			return scripts;
		}

		static void SendAll (List<MonoBehaviour> _scripts, string _message)
		{
			foreach (MonoBehaviour script in _scripts) {
				if (script.isActiveAndEnabled && script.started && !script.destroyed) {
					script.Send (_message);
				}
			}
		}

		/// <summary>One frame: fixed steps with physics, Start, Update, coroutines, LateUpdate, rendering, destruction.</summary>
		public static void Frame (float _seconds = 1f / 60f)
		{
			Time.BeginFrame (_seconds);
			fixedTimeLeft += Time.deltaTime;
			List<MonoBehaviour> scripts = Scripts ();
			for (int steps = 0; fixedTimeLeft >= Time.fixedDeltaTime && steps < 10; steps++) {
				fixedTimeLeft -= Time.fixedDeltaTime;
				float frameDelta = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				SendAll (scripts, "FixedUpdate");
				Physics2D.Step (Time.fixedDeltaTime);
				Time.deltaTime = frameDelta;
			}
			scripts = Scripts ();
			foreach (MonoBehaviour script in scripts) {
				if (script.isActiveAndEnabled && !script.started) {
					script.started = true;
					script.Send ("Start");
				}
			}
			SendAll (scripts, "Update");
			foreach (Coroutine coroutine in coroutines.ToArray ()) {
				if (!coroutine.done && coroutine.Ready) {
					coroutine.Step ();
				}
			}
			coroutines.RemoveAll (c => c.done);
			SendAll (Scripts (), "LateUpdate");
			foreach (GameObject go in objects.ToArray ()) {
				Camera camera = go.GetComponent<Camera> ();
				if (camera != null && camera.isActiveAndEnabled) {
					camera.Render ();
				}
			}
			DestroyQueued ();
			Input.EndFrame ();
		}

		/// <summary>Runs frames of the given length for the given real time.</summary>
		public static void Run (float _seconds, float _frame = 1f / 60f)
		{
			for (float t = 0; t < _seconds - _frame * 0.5f; t += _frame) {
				Frame (_frame);
			}
		}

		/// <summary>The player went to the background (true) or came back (false).</summary>
		public static void ApplicationPause (bool _paused)
		{
			foreach (MonoBehaviour script in Scripts ()) {
				if (script.gameObject.activeInHierarchy) {
					script.Send ("OnApplicationPause", _paused);
				}
			}
		}

		static void DestroyQueued ()
		{
			foreach (Object target in destroyQueue.ToArray ()) {
				GameObject go = target as GameObject;
				if (go != null && !go.destroyed) {
					go.SetActive (false);
					go.transform.SetParent (null, false);
					MarkDestroyed (go);
				}
			}
			destroyQueue.Clear ();
		}

		static void MarkDestroyed (GameObject _go)
		{
			_go.destroyed = true;
			objects.Remove (_go);
			foreach (Component component in _go.components) {
				component.destroyed = true;
			}
			foreach (Transform child in _go.transform.children) {
				MarkDestroyed (child.gameObject);
			}
		}
	}
}
