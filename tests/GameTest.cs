using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// A test's game: its own saved progress, a fixed random seed, the example's scene, and the start's
/// commands. A test fails when a script logged an error.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly string prefs = Path.Combine (Path.GetTempPath (), "basketball-test-" + Guid.NewGuid () + ".txt");
	protected GameState state;

	protected PlayerScript player { get { return state.player; } }

	/// <summary>Builds the scene and runs its first second; a returning player unless first run.</summary>
	protected GameState Launch (bool _firstRun = false, int _seed = 7)
	{
		PlayerPrefs.path = prefs;
		if (!_firstRun && !File.Exists (prefs)) {
			File.WriteAllText (prefs, "firstRun\t0\n");
		}
		UnityEngine.Random.InitState (_seed);
		state = Scene.Build ();
		Host.Run (1);
		return state;
	}

	protected static string Do (string _command)
	{
		return Program.Execute (_command);
	}

	protected static void Wait (float _seconds)
	{
		Host.Run (_seconds);
	}

	/// <summary>A press that peaks the ball `_drop` above the hoop and drops it through, allowing for the wind; or `_past` further right.</summary>
	protected string Shoot (float _drop = 3, float _past = 0)
	{
		Vector2 hoop = (Vector2)player.basket.GetComponent<BasketScript> ().basketPos.position + new Vector2 (_past, 0);
		Vector2 start = player.shootStart.position;
		float g = -Physics2D.gravity.y, wind = Physics2D.gravity.x;
		float up = Mathf.Sqrt (2 * (hoop.y + _drop - start.y) / g), down = Mathf.Sqrt (2 * _drop / g);
		float vx = (hoop.x - start.x - 0.5f * wind * (up + down) * (up + down)) / (up + down);
		Vector3 press = Camera.main.WorldToScreenPoint (new Vector2 (start.x + vx * up - 0.5f, hoop.y + _drop - 6.25f));
		return Do (string.Format (System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {0} {1}", press.x, press.y));
	}

	/// <summary>A press just in front of the thrower: the ball falls far short.</summary>
	protected void ShootShort ()
	{
		Do ("tap 150 300");
	}

	public virtual void Dispose ()
	{
		File.Delete (prefs);
		Assert.Empty (Host.errors);
	}
}
