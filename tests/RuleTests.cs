/*
 * Checks GameState's rules for scoring, fever, best scores, unlocking, prizes, saving,
 * localisation and pickups. Each test launches its own scene through GameTest and drives it with
 * shots, waits and command strings. Some tests also set GameState fields or its static item tables
 * directly before calling its methods. The seed stays 7 unless a test passes another, so the same
 * shots land the same way on every run.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules of GameState that play rests on.</summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// Three clean shots score 3, 3 and then 5, because the third one comes with the fever full.
	/// That gives 11 points. The miss afterwards costs one point, leaving 10, and it clears the
	/// fever back to zero.
	/// </summary>
	[Fact]
	public void CleanShotsRaiseTheFeverToItsMaximumAndAMissEndsIt ()
	{
		Launch ();
		for (int i = 0; i < 3; i++) {
			Shoot ();
			// Two seconds lets each ball drop through the hoop before the next press is made.
			Wait (2);
		}
		Assert.True (state.feverActive);
		Assert.Equal (GameState.feverMax, state.fever);
		Assert.Equal (3 + 3 + 5, state.currentPoints);
		Assert.Equal (1, player.feverStarted);
		Wait (1);
		ShootShort ();
		Wait (4);
		Assert.False (state.feverActive);
		Assert.Equal (0, state.fever);
		Assert.Equal (10, state.currentPoints);
	}

	[Fact]
	public void AShotOffTheBackboardScoresOneWithTheWoodSound ()
	{
		Launch (false, 2);
		for (int i = 0; i < 5; i++) {
			int points = state.currentPoints;
			// The "audio" entry is dropped first so that the Contains check below sees only the
			// sound made by this shot.
			Host.lastActions.Remove ("audio");
			// With seed 2, aiming 1.3 to 1.62 right of the hoop (1.3 + 0.08 × 4 for the last shot)
			// sends the ball off the board. Each of these shots is worth one point and none of
			// them counts as clean.
			Shoot (3, 1.3f + 0.08f * i);
			Wait (2.5f);
			Assert.Equal (points + 1, state.currentPoints);
			Assert.Contains ("basket-wood", Host.lastActions ["audio"]);
		}
		Assert.Equal (0, player.cleanShots);
	}

	[Fact]
	public void ABallThatScoredIsNoObstacleToTheNextShot ()
	{
		Launch ();
		Shoot ();
		Wait (2);
		GameObject scored = player.lastBallObject;
		// The scored ball is made kinematic so it cannot fall away, and it is parked 1.5 above the
		// hoop. The next shot must still score clean, giving 3 + 3 = 6 points and two clean shots.
		scored.GetComponent<Rigidbody2D> ().isKinematic = true;
		scored.transform.position = player.basket.GetComponent<BasketScript> ().basketPos.position + new Vector3 (0, 1.5f, 0);
		Shoot ();
		Wait (2);
		Assert.Equal (6, state.currentPoints);
		Assert.Equal (2, player.cleanShots);
	}

	[Fact]
	public void EndingAGameKeepsTheBestScoreAndCelebratesOnlyBeatingAnEarlierOne ()
	{
		Launch ();
		int adsCounter = state.adsCounter;
		state.currentPoints = 5;
		state.EndGame ();
		// The second EndGame must change nothing: the ads counter drops by one, not two.
		state.EndGame ();
		Wait (0.5f);
		Assert.Equal (adsCounter - 1, state.adsCounter);
		Assert.Equal (5, state.bestScoreTimeTrial);
		Assert.True (state.newBestScore);
		// The first best score is stored and flagged as new, but the panel stays off because there
		// was no earlier best to beat.
		Assert.False (state.gameOver.newBestOn);

		Do ("click GameState.PlayAgain");
		state.currentPoints = 8;
		// 8 beats the stored 5, so the panel opens and shows 8. The later score of 4 leaves the
		// best at 8 and clears both flags.
		state.EndGame ();
		Wait (0.5f);
		Assert.Equal (8, state.bestScoreTimeTrial);
		Assert.True (state.gameOver.newBestOn);
		Assert.Contains ("GameOver/newBestPanel/newBestpointsMainText: 8", Do ("show"));

		Do ("click GameState.PlayAgain");
		state.currentPoints = 4;
		state.EndGame ();
		Wait (0.5f);
		Assert.Equal (8, state.bestScoreTimeTrial);
		Assert.False (state.newBestScore);
		Assert.False (state.gameOver.newBestOn);
	}

	[Fact]
	public void AnEnvironmentUnlocksWithItsFiveBalls ()
	{
		Launch ();
		// Environment 2 needs five balls. With four of them unlocked it stays locked and only one
		// environment counts as unlocked.
		int[] needed = GameState.envItems [2].ballsNeededIds;
		for (int i = 0; i < 4; i++) {
			GameState.shopItems [needed [i]].unlocked = true;
		}
		state.UnlockEnvironments ();
		Assert.False (GameState.envItems [2].unlocked);
		Assert.Equal (1, state.envItemsUnlocked);
		GameState.shopItems [needed [4]].unlocked = true;
		state.UnlockEnvironments ();
		// The shop count of 6 includes the five balls unlocked here.
		state.CountUnlockedShopItems ();
		Assert.True (GameState.envItems [2].unlocked);
		Assert.True (state.newEnvUnlocked);
		Assert.Equal (2, state.newEnvId);
		Assert.Equal (2, state.envItemsUnlocked);
		Assert.Equal (6, state.shopItemsUnlocked);
	}

	[Fact]
	public void APrizeAfterRepeatsIsTheLastLockedBall ()
	{
		Launch ();
		for (int id = 2; id <= 75; id++) {
			// Every ball from 2 to 75 is unlocked except 40, so 40 is the only ball the prize can
			// give.
			GameState.shopItems [id].unlocked = id != 40;
		}
		state.lastNewBall = 3;
		state.totalCoins = 100;
		state.firstWinPrize = false;
		Do ("click GameState.WinPrizeShow");
		Do ("click WinPrizeScript.PrizeSelected 1");
		Wait (5);
		Assert.True (GameState.shopItems [40].unlocked);
		Assert.Equal (-1, state.PickRandomLockedBallIndex ());
		// The prize costs 100 coins, so 100 becomes 0. PickRandomLockedBallIndex then returns -1
		// because no locked ball is left.
		Assert.Equal (0, state.totalCoins);
		Assert.Contains ("WinPrize/PrizeNameText: " + GameState.shopItems [40].description, Do ("show"));
	}

	[Fact]
	public void SavedProgressComesBackInAFreshStart ()
	{
		Launch ();
		state.totalCoins = 77;
		state.bestScoreChallenge = 4;
		state.cups = 2;
		state.firstFreeGift = false;
		state.piggyBankUnlocked = true;
		GameState.shopItems [10].unlocked = true;
		GameState.characterItems [4].unlocked = true;
		GameState.currentBallId = 10;
		GameState.soundOn = false;
		System.DateTime nextGift = state.unbiasedTimerEndTimestamp.AddMinutes (30);
		state.unbiasedTimerEndTimestamp = nextGift;
		state.SaveBase ();
		// The static ball id and sound flag are overwritten after saving. This way the asserts
		// below can only pass if the second Launch reloaded them from the saved progress.
		GameState.currentBallId = 1;
		GameState.soundOn = true;
		Launch ();
		Assert.Equal (77, state.totalCoins);
		Assert.Equal (4, state.bestScoreChallenge);
		Assert.Equal (2, state.cups);
		Assert.False (state.firstFreeGift);
		Assert.True (state.piggyBankUnlocked);
		Assert.True (GameState.shopItems [10].unlocked);
		Assert.True (GameState.characterItems [4].unlocked);
		// Character 5 was never unlocked, so it must stay locked after reloading.
		Assert.False (GameState.characterItems [5].unlocked);
		Assert.Equal (10, GameState.currentBallId);
		Assert.False (GameState.soundOn);
		Assert.Equal (nextGift, state.unbiasedTimerEndTimestamp);
	}

	[Fact]
	public void ALanguageChangeRelocalisesStringsAndNames ()
	{
		Launch ();
		Assert.Equal ("Paused", GameState.GetLocalisedString (12));
		Do ("click GameState.SettingsShow");
		Do ("click SettingsScript.ChangeLanguage 1");
		Assert.Equal ("En pausa", GameState.GetLocalisedString (12));
		Assert.Equal ("Dónut", GameState.shopItems [10].description);
		Do ("click SettingsScript.ChangeLanguage 2");
		Assert.Equal ("已暂停", GameState.GetLocalisedString (12));
		// String 12 and the shop names change with each language. Language 2 also sets the intro
		// text's font size to 38.
		Assert.Equal (38, state.gameIntro.characterText.GetComponent<Text> ().fontSize);
	}

	[Fact]
	public void TheNextPickupIsALetterACupOrADiamond ()
	{
		Launch ();
		LetterScript pickup = player.coin.GetComponent<LetterScript> ();
		state.StartGame ((int)gameState.ChallengeGame);
		// Points equal to nextLetterScore make the next basket move show letter 0 with the first
		// word sprite. It also pushes nextLetterScore above the current points.
		state.currentPoints = player.nextLetterScore;
		state.StartCoroutine (state.MoveBasket (Vector2.zero));
		Wait (1);
		Assert.True (player.coin.activeSelf);
		Assert.Equal (0, pickup.letter);
		Assert.Same (player.wordSprites [0], player.coin.GetComponent<SpriteRenderer> ().sprite);
		Assert.True (player.nextLetterScore > state.currentPoints);

		state.StartGame ((int)gameState.TimeTrialGame);
		state.bestScoreTimeTrial = 5;
		// In a time trial, 6 points past a best of 5 make the pickup show with letter -1.
		state.currentPoints = 6;
		state.StartCoroutine (state.MoveBasket (Vector2.zero));
		Wait (1);
		Assert.True (player.coin.activeSelf);
		Assert.Equal (-1, pickup.letter);

		// With no games played yet, the pickup stays hidden.
		state.totalGamesPlayed = 0;
		state.StartCoroutine (state.MoveBasket (Vector2.zero));
		Wait (1);
		Assert.False (player.coin.activeSelf);

		state.totalGamesPlayed = 2;
		state.lastDiamondPickupTime = -100;
		// Each try moves the basket once and waits one second. The loop stops at the first move
		// that shows the pickup, trying at most ten times, and that pickup must have letter -2.
		for (int i = 0; i < 10 && !player.coin.activeSelf; i++) {
			state.StartCoroutine (state.MoveBasket (Vector2.zero));
			Wait (1);
		}
		Assert.Equal (-2, pickup.letter);
	}
}
