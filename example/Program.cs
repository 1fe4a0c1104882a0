// The start: builds the scene, runs frames, turns typed commands into input and clicks, and prints
// what the screen shows. PLAYERPREFS_FILE chooses where the saved progress is kept.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Every command ends by stepping Host by one or more frames, so each reply shows the scene after
/// those frames ran.
/// </summary>
public static class Program
{
	/// <summary>
	/// The time handed to Host for each simulated frame, 1/60 s. Tap, drag, click and background
	/// all step by this amount per frame.
	/// </summary>
	const float frame = 1f / 60f;
	/// <summary>
	/// Numbers are parsed and printed with the invariant culture, so "0.5" reads and "{0:0.0}"
	/// writes with a dot whatever the machine's locale.
	/// </summary>
	static readonly CultureInfo invariant = CultureInfo.InvariantCulture;

	public static void Main ()
	{
		// UTF-8 output keeps non-ASCII label text intact, such as the "中文" language name that
		// Scene puts on the settings screen.
		System.Console.OutputEncoding = Encoding.UTF8;
		Run (System.Console.In, System.Console.Out);
	}

	/// <summary>Starts the game and runs each command read until quit or the end of the input.</summary>
	public static void Run (TextReader _input, TextWriter _output)
	{
		// The scene is built before any frame runs, and one Host.Run call follows before the first
		// screen is printed.
		Scene.Build ();
		Host.Run (1);
		_output.WriteLine ("Commands: drag X1 Y1 X2 Y2 | tap X Y | click Component.Method [arg] | wait SECONDS | show | background | foreground | quit");
		_output.Write (Show ());
		string line;
		// Input ends at the end of the stream or at a line that trims to "quit". Blank lines are
		// skipped here because Execute would find no words[0] and answer "cannot read".
		while ((line = _input.ReadLine ()) != null && line.Trim () != "quit") {
			if (line.Trim ().Length > 0) {
				_output.Write (Execute (line));
			}
		}
		// Leaving acts like a device going to the background, which is when
		// GameState.OnApplicationPause calls SaveBase; PlayerPrefs.Save then writes out what is
		// held.
		Host.ApplicationPause (true);
		PlayerPrefs.Save ();
	}

	/// <summary>Runs one command; returns what it prints.</summary>
	public static string Execute (string _command)
	{
		// RemoveEmptyEntries drops repeated spaces, so "tap  10   20" still yields exactly three
		// words.
		string[] words = _command.Trim ().Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try {
			// A missing argument throws IndexOutOfRangeException and a badly written number throws
			// FormatException. Both end in the "cannot read" reply below, so such a mistyped line
			// does not stop the loop.
			switch (words [0]) {
			case "drag":
				return Drag (Point (words, 1), Point (words, 3));
			case "tap":
				// A tap is a press and a release at the same point, each followed by its own
				// frame, so scripts see the button held in one frame and let go in the next.
				Input.SetMouse (Point (words, 1), true);
				Host.Frame (frame);
				Input.SetMouse (Point (words, 1), false);
				Host.Frame (frame);
				return string.Empty;
			case "click":
				return Click (words [1], words.Length > 2 ? words [2] : null);
			case "wait":
				Host.Run (float.Parse (words [1], invariant), frame);
				return string.Empty;
			case "show":
				return Show ();
			case "background":
			case "foreground":
				// Only the word "background" passes true and pauses; "foreground" passes false.
				// One frame follows so that scripts can react.
				Host.ApplicationPause (words [0] == "background");
				Host.Frame (frame);
				return string.Empty;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
			return "cannot read: " + _command + "\n";
		}
		// Reached only when the first word matches no case, because each known command returns
		// inside the switch.
		return "unknown command: " + words [0] + "\n";
	}

	static Vector2 Point (string[] _words, int _first)
	{
		// Reads two numbers from consecutive words, starting at _first. For "drag 10 20 300 400",
		// _first 1 gives (10, 20) and _first 3 gives (300, 400).
		return new Vector2 (float.Parse (_words [_first], invariant), float.Parse (_words [_first + 1], invariant));
	}

	/// <summary>Presses at the first point, moves to the second over ten frames, releases there.</summary>
	static string Drag (Vector2 _from, Vector2 _to)
	{
		Input.SetMouse (_from, true);
		Host.Frame (frame);
		// Ten more held frames move the pointer along the line. Step i sits at i/10 of the way, so
		// step 5 is the midpoint and step 10 is _to itself.
		for (int i = 1; i <= 10; i++) {
			Input.SetMouse (Vector2.Lerp (_from, _to, i / 10f), true);
			Host.Frame (frame);
		}
		// The guide points and the aim are read while the button is still down after the last
		// move, so they describe the line being drawn. shotsFired is read only after the release
		// frame, so it includes a shot that the release fires.
		PlayerScript player = GameState.Instance.player;
		int guidePoints = Host.Objects.Count (go => go.name == "GuidePoint" && go.activeInHierarchy);
		Vector2 aim = player.aimDirection;
		Input.SetMouse (_to, false);
		Host.Frame (frame);
		return string.Format (invariant, "guide line: {0} points; aim ({1:0.0}, {2:0.0}); shots fired {3}\n", guidePoints, aim.x, aim.y, player.shotsFired);
	}

	/// <summary>A button press: the handler runs on the active component while the pointer is over the UI.</summary>
	static string Click (string _handler, string _argument)
	{
		// A handler such as "GameState.StartGame" splits into a type name and a method name.
		string[] parts = _handler.Split ('.');
		// Only components on active objects count. When several objects carry the same type, the
		// first one in Host.Objects order wins.
		MonoBehaviour target = Host.Objects.Where (go => go.activeInHierarchy).SelectMany (go => go.GetComponents<MonoBehaviour> ()).FirstOrDefault (script => script.GetType ().Name == parts [0]);
		if (target == null) {
			return "no active " + parts [0] + "\n";
		}
		// The method is matched by name and by parameter count: no argument picks a parameterless
		// method, and one argument picks a single-parameter method.
		MethodInfo method = target.GetType ().GetMethods ().FirstOrDefault (m => m.Name == parts [1] && m.GetParameters ().Length == (_argument == null ? 0 : 1));
		if (method == null) {
			return "no handler " + _handler + "\n";
		}
		// The pointer is marked as over the UI, and PlayButton (true) plays the release sound and
		// sets ignoreShoot, as a real button press does, so the press is not taken as a shot. The
		// mark is cleared after that one frame.
		EventSystem.current.pointerOverUI = true;
		GameState.Instance.PlayButton (true);
		// The text is converted to the parameter's type. "click GameState.StartGame 2" passes the
		// int 2, which StartGame turns into gameState.PracticeGame.
		object[] arguments = _argument == null ? null : new[] { Convert.ChangeType (_argument, method.GetParameters () [0].ParameterType, invariant) };
		object result = method.Invoke (target, arguments);
		// Invoking a coroutine method only creates its enumerator, so it is started on the target
		// to make it run.
		if (result is System.Collections.IEnumerator) {
			target.StartCoroutine ((System.Collections.IEnumerator)result);
		}
		Host.Frame (frame);
		EventSystem.current.pointerOverUI = false;
		return string.Empty;
	}

	/// <summary>An object's name after its parents' below the canvas.</summary>
	static string PathOf (Transform _transform)
	{
		Transform parent = _transform.parent;
		// Recursion stops at a root or just below "UIGame". A HUD label reads like
		// "GameOver/BottomButtons/PlayButton", while world objects keep their full path from the
		// root.
		return parent == null || parent.name == "UIGame" ? _transform.name : PathOf (parent) + "/" + _transform.name;
	}

	/// <summary>What the screen shows: open screens, the game's figures, every shown text, and what the outside services last did.</summary>
	public static string Show ()
	{
		GameState state = GameState.Instance;
		StringBuilder screen = new StringBuilder ();
		screen.AppendFormat (invariant, "=== screen at {0:0.0} s ===\n", Time.unscaledTime);
		// The screens are listed in this order. When none is active, the line reads "screens:
		// game".
		GameObject[] screens = { state.gameIntro.gameObject, state.UITutorial, state.mainMenu.gameObject, state.gameOver.gameObject, state.pause.gameObject, state.shop.gameObject, state.characters.gameObject, state.album.gameObject, state.settings.gameObject, state.freeGift.gameObject, state.winPrize.gameObject };
		screen.AppendLine ("screens: " + string.Join (", ", screens.Where (go => go.activeInHierarchy).Select (go => go.name).DefaultIfEmpty ("game")));
		// A best still at -10000, the value LoadBase uses when none was saved, prints as "-".
		screen.AppendFormat (invariant, "mode {0} | points {1} | diamonds {2} | best {3} | timer {4:0.0} | cups {5}\n", GameState.currentGameState, state.currentPoints, state.totalCoins,
			state.bestScoreTimeTrial > -10000 ? state.bestScoreTimeTrial.ToString () : "-", state.player.gameTimer, state.cups);
		// The hoop's world position is projected through the main camera into screen pixels.
		Vector3 hoop = Camera.main.WorldToScreenPoint (state.player.basket.GetComponent<BasketScript> ().basketPos.position);
		screen.AppendFormat (invariant, "basket hoop at ({0:0}, {1:0}) px; ball {2}; character {3}; environment {4}\n", hoop.x, hoop.y, GameState.currentBallId, GameState.currentCharacter, GameState.currentEnv);
		foreach (GameObject go in Host.Objects) {
			Text text = go.GetComponent<Text> ();
			// Only enabled, non-empty Text on active objects is listed. Line breaks become " / "
			// so each label stays on one line.
			if (go.activeInHierarchy && text != null && text.enabled && text.text.Length > 0) {
				screen.AppendLine ("  " + PathOf (go.transform) + ": " + text.text.Replace ("\n", " / "));
			}
		}
		foreach (var action in Host.lastActions) {
			screen.AppendLine (action.Key + ": " + action.Value);
		}
		// Only the "audio" entry is cleared after printing, so each sound shows in one report
		// while other services' last actions stay until replaced.
		Host.lastActions.Remove ("audio");
		return screen.ToString ();
	}
}
