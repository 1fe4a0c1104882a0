/*
 * Covers the game's start and early play: the first-run intro and tutorial, single good and short
 * shots, the end of a time trial, progress carried between launches, quitting from a command
 * script, and the moving scenery. Launch(true) skips writing the returning-player entry, so the
 * game takes its first-run path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start: launch, the intro, shooting, the end of a time trial, saved progress, the scene's life.</summary>
public class StartTests : GameTest
{
	[Fact]
	public void FirstRunShowsTheIntro ()
	{
		Launch (true);
		string screen = Do ("show");
		Assert.Contains ("screens: GameIntro", screen);
		Assert.Contains ("GameIntro/startButton: Play", screen);
		Assert.Contains ("GameIntro/gameLogo:", screen);
		Assert.True (state.gameIntroOn);
		// Running the logo's Gradient over an empty vertex list must not log an error, which
		// Dispose checks.
		state.gameIntro.gameLogo.GetComponent<Gradient> ().ModifyVertices (new List<UIVertex> ());
	}

	[Fact]
	public void IntroPlaysTheLinesAndTheDemoShotThenTheTutorial ()
	{
		Launch (true);
		Do ("click GameIntroScript.StartIntro");
		Wait (5);
		Assert.Contains ("GameIntro/character/characterText: " + GameState.GetLocalisedString (13), Do ("show"));
		Do ("click GameIntroScript.ContinueButton");
		Wait (14);
		Assert.Equal (3, state.currentPoints);
		Assert.Contains ("GameIntro/character/characterText: " + GameState.GetLocalisedString (37), Do ("show"));
		Do ("click GameIntroScript.ContinueButton");
		Wait (1);
		Assert.False (state.firstRun);
		Assert.True (state.tutorialOn);
		Assert.Contains ("screens: Tutorial", Do ("show"));
		// The tap closes the tutorial without firing a ball.
		Do ("tap 300 300");
		Wait (1);
		Assert.False (state.tutorialOn);
		Assert.Contains ("screens: game", Do ("show"));
		Assert.Equal (0, player.shotsFired);
	}

	[Fact]
	public void AWellAimedShotScoresCleanAndDrawsTheGuideLine ()
	{
		Launch ();
		// The drag's output reports the guide line's point count, which must be a positive number.
		Assert.Matches ("guide line: [1-9][0-9]* points", Shoot ());
		Wait (2);
		Assert.Equal (3, state.currentPoints);
		Assert.Equal (1, player.cleanShots);
		Assert.Contains ("pointsMainText: 3", Do ("show"));
	}

	[Fact]
	public void AShortShotMissesAndCostsAPoint ()
	{
		Launch ();
		// A short shot costs a point, leaving -1. Four seconds later no ball is still undecided.
		ShootShort ();
		Wait (4);
		Assert.Equal (-1, state.currentPoints);
		Assert.Equal (0, state.undecidedBallCount);
		Assert.Equal (0, player.shotsHit);
	}

	[Fact]
	public void TheTimeTrialEndsAfterTheLastShotAndShowsTheScore ()
	{
		Launch ();
		Shoot ();
		Wait (64);
		// The timer reaches zero, but the game over waits for a final shot. 3 for the clean shot
		// minus 1 for the miss ends it on 2, which becomes the best.
		Assert.Equal (0f, player.gameTimer);
		Assert.False (state.gameOverOn);
		ShootShort ();
		Wait (5);
		Assert.True (state.gameOverOn);
		string screen = Do ("show");
		Assert.Contains ("GameOver", screen);
		Assert.Contains ("GameOver/pointsMainText: 2", screen);
		Assert.Equal (2, state.bestScoreTimeTrial);
	}

	[Fact]
	public void ASecondRunStartsATimeTrialWithTheSavedProgress ()
	{
		Launch (true);
		// firstRun is saved as false, so the second Launch leaves the prefs alone, loads 42 coins
		// and a best of 17, and goes straight into a time trial.
		state.firstRun = false;
		state.totalCoins = 42;
		state.bestScoreTimeTrial = 17;
		state.SaveBase ();
		Launch ();
		Assert.False (state.gameIntroOn);
		Assert.Equal (gameState.TimeTrialGame, GameState.currentGameState);
		Assert.Equal (42, state.totalCoins);
		Assert.Equal (17, state.bestScoreTimeTrial);
		Assert.Contains ("screens: game", Do ("show"));
	}

	[Fact]
	public void QuitInTheMiddleOfAGameKeepsItsPlayTime ()
	{
		Launch ();
		// The script taps, waits 3 seconds and quits. The relaunch must find more than 2 seconds
		// of saved play time.
		Program.Run (new StringReader ("tap 300 500\nwait 3\nquit\n"), TextWriter.Null);
		Launch ();
		Assert.True (state.totalPlayTime > 2);
	}

	[Fact]
	public void BirdsFlyAndCloudsDrift ()
	{
		Launch ();
		Transform cloud = Host.Objects.First (go => go.name == "cloud1").transform;
		float cloudX = cloud.position.x;
		// Twelve seconds moves cloud1 and brings an active bird, which then moves right within
		// half a second.
		Wait (12);
		GameObject bird = Host.Objects.First (go => go.name == "bird" && go.activeInHierarchy);
		float birdX = bird.transform.position.x;
		Wait (0.5f);
		Assert.True (bird.transform.position.x > birdX);
		Assert.NotEqual (cloudX, cloud.position.x);
	}
}
