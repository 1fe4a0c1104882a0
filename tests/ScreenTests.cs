/*
 * Works through each screen of the game using Program's commands. "click" calls a named method,
 * "tap" and "drag" press at screen points, and "show" prints the visible screens and their texts
 * as lines of the form "path: text". The asserts read both GameState fields and those lines.
 * Host.lastActions keeps the latest outward action under keys such as audio, ads, url, billing,
 * replays and share, so a test checks what the game asked the platform to do.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Every screen, worked through the start's commands.</summary>
public class ScreenTests : GameTest
{
	/// <summary>
	/// Ends the game and waits three seconds, so the game-over screen and its buttons have finished
	/// appearing before a test checks them.
	/// </summary>
	void EndGame ()
	{
		state.EndGame ();
		Wait (3);
	}

	/// <summary>
	/// Uses activeInHierarchy, so an element whose parent is hidden counts as hidden even when it
	/// is itself active.
	/// </summary>
	static bool Shown (GameObject _element)
	{
		return _element.activeInHierarchy;
	}

	[Fact]
	public void PauseStopsTheGameResumeCountsDownBackIntoItAndHomeEndsIt ()
	{
		Launch ();
		Shoot ();
		Wait (2);
		Do ("click GameState.Pause");
		// While paused, the game timer must not move during a one-second wait.
		float timer = player.gameTimer;
		Wait (1);
		Assert.Equal (timer, player.gameTimer);
		Assert.Contains ("Pause/PausedText: Paused", Do ("show"));
		Do ("click PauseScript.Resume");
		// One second after Resume the countdown text shows "1". After 2.5 seconds in all, the game
		// is running again.
		Wait (1);
		Assert.Contains ("Pause/PausedText: 1", Do ("show"));
		Wait (1.5f);
		Assert.False (state.pauseOn);
		Assert.Contains ("screens: game", Do ("show"));
		Wait (1);
		Assert.True (player.gameTimer < timer);
		Do ("click GameState.Pause");
		// Home ends the game, so the timer stays frozen and no ball is left active.
		Do ("click GameState.Home");
		timer = player.gameTimer;
		Wait (2);
		Assert.Equal (timer, player.gameTimer);
		Assert.DoesNotContain (state.balls, ball => ball.activeSelf);
	}

	[Fact]
	public void HomeShowsTheMenuFromWhichEachModeStarts ()
	{
		Launch ();
		state.firstWinPrize = false;
		state.newEnvUnlocked = true;
		state.totalCoins = 12;
		// firstWinPrize cleared and newEnvUnlocked set before going Home. The menu shows the 12
		// coins and a zero play time.
		Do ("click GameState.Home");
		Wait (1);
		string screen = Do ("show");
		Assert.Contains ("screens: MainMenu", screen);
		Assert.Contains ("MainMenu/coinsText: 12", screen);
		Assert.Contains ("MainMenu/playTimeText: Play time 00:00:00", screen);
		Image shop = state.mainMenu.shopButton.GetComponent<Image> ();
		Image album = state.mainMenu.albumButton.GetComponent<Image> ();
		Color shopColor = shop.color, albumColor = album.color;
		// Within 0.7 seconds the shop and album buttons must have changed colour.
		Wait (0.7f);
		Assert.NotEqual (shopColor, shop.color);
		Assert.NotEqual (albumColor, album.color);
		// Each mode is started from Home by its number, and must become the current state with the
		// game screen shown.
		foreach (gameState mode in Enum.GetValues (typeof(gameState))) {
			Do ("click GameState.Home");
			Do ("click GameState.StartGame " + (int)mode);
			Wait (1);
			Assert.Equal (mode, GameState.currentGameState);
			Assert.Contains ("screens: game", Do ("show"));
		}
		// After the last mode has started, the basket sits at the first level's basket position.
		Assert.Equal (state.levels [0].basketPos.position, player.basket.transform.position);
	}

	[Fact]
	public void ChallengeLettersSpellAWordThatPaysFourDiamonds ()
	{
		Launch ();
		Do ("click GameState.StartGame 1");
		for (int shot = 0; shot < 5; shot++) {
			// Zeroing nextLetterScore before each shot lets every basket earn a letter. Five
			// baskets give 5 points, spell the word, and pay 4 diamonds into totalCoins.
			player.nextLetterScore = 0;
			Shoot (3.5f);
			Wait (4);
		}
		Assert.Equal (5, state.currentPoints);
		Assert.True (player.wordUnlocked);
		Assert.Equal (4, state.totalCoins);
		// The miss then ends the challenge, storing 5 as its best score and leaving the word group
		// on show.
		ShootShort ();
		Wait (5);
		Assert.True (state.gameOverOn);
		Assert.Equal (5, state.bestScoreChallenge);
		Assert.True (Shown (player.wordGroup));
	}

	[Fact]
	public void TrickshotLevelsPlaceTheBasket ()
	{
		Launch ();
		// Mode 3 opens level 0 with the basket at that level's position.
		Do ("click GameState.StartGame 3");
		Wait (1);
		Assert.True (state.levels [0].gameObject.activeSelf);
		Assert.Equal (state.levels [0].basketPos.position, player.basket.transform.position);
		Shoot ();
		Wait (3);
		// One hit hides level 0, shows level 1, and moves the basket to level 1's position.
		Assert.Equal (1, player.shotsHit);
		Assert.False (state.levels [0].gameObject.activeSelf);
		Assert.True (state.levels [1].gameObject.activeSelf);
		Assert.Equal (state.levels [1].basketPos.position, player.basket.transform.position);
	}

	[Fact]
	public void TheFirstGamesOverOfferAFreeGiftThenAPrize ()
	{
		Launch ();
		// With 2 games played, the game over offers nothing: no gift, prize, coins, rating, ball
		// purchase or picture.
		state.totalGamesPlayed = 2;
		EndGame ();
		GameOverScript over = state.gameOver;
		Assert.False (Shown (over.FreeGiftButton) || Shown (over.WinPrizeButton) || Shown (over.EarnCoinsButton) || Shown (over.RateUsButton) || Shown (over.BallIAPButton) || Shown (over.Polaroid));
		Do ("click GameState.PlayAgain");
		// At 3 games the free gift is offered. Once firstFreeGift is cleared, the win-prize button
		// shows 100 coins still to go and the gift button is gone.
		state.totalGamesPlayed = 3;
		EndGame ();
		Assert.Contains ("GameOver/FreeGiftButton/FreeGiftReadyText: Free gift", Do ("show"));
		Do ("click GameState.PlayAgain");
		state.firstFreeGift = false;
		EndGame ();
		Assert.True (Shown (over.WinPrizeButton));
		Assert.Contains ("WinPrizeCoinsWrapper/WinPrizeToGoCountText: 100", Do ("show"));
		Assert.False (Shown (over.FreeGiftButton));
	}

	[Fact]
	public void LaterGamesOverOfferVideoDiamondsAndRatingByTheirCounters ()
	{
		Launch ();
		state.totalGamesPlayed = 20;
		state.firstFreeGift = state.firstWinPrize = false;
		// The gift timer is an hour away and all counters are at 5, so the offer becomes the video
		// for 20 diamonds.
		state.unbiasedTimerEndTimestamp = DateTime.Now.AddHours (1);
		state.winPrizeCounter = state.winPrizeNeededCounter = state.freeGiftCounter = state.rateUsCounter = 5;
		EndGame ();
		Assert.Contains ("EarnCoinsWrapperReady/EarnCoinsReadyValueText: 20", Do ("show"));
		// Watching the video credits the 20 and records the ad as watched.
		Do ("click GameState.EarnCoinsByAd");
		Assert.Equal (20, state.totalCoins);
		Assert.Contains ("EarnCoinsWrapper/EarnCoinsValueText: 20", Do ("show"));
		Assert.Equal ("video shown and watched", Host.lastActions ["ads"]);

		Do ("click GameState.PlayAgain");
		state.bestScoreTimeTrial = 100;
		state.currentPoints = 30;
		// A zero rating counter, with 30 points below a best of 100, brings up the rate button.
		// Pressing it sets rateUsPressed and opens the store link.
		state.rateUsCounter = 0;
		EndGame ();
		Assert.True (Shown (state.gameOver.RateUsButton));
		Do ("click GameState.RateUs");
		Assert.True (state.rateUsPressed);
		Assert.Equal ("opened " + GameState.storeUrl, Host.lastActions ["url"]);
	}

	[Fact]
	public void AGameOverWithNothingElseOffersThePiggyBankThenTheScreenshot ()
	{
		Launch ();
		state.totalGamesPlayed = 12;
		state.totalGiftsClaimed = 3;
		state.firstFreeGift = state.firstWinPrize = false;
		state.unbiasedTimerEndTimestamp = DateTime.Now.AddHours (1);
		// Counters at 9 and three gifts claimed make the game over offer the piggy bank at $2.99.
		state.adsCounter = state.winPrizeCounter = state.winPrizeNeededCounter = state.freeGiftCounter = state.ballIAPCounter = 9;
		EndGame ();
		string screen = Do ("show");
		Assert.Contains ("GameOver/BallIAPButton/BallNameText: Piggy Bank", screen);
		Assert.Contains ("GameOver/BallIAPButton/BallPrice: $2.99", screen);
		// Pressing the offer opens the shop on the piggy bank. Billing is not paid, so ball 51
		// fails to buy, the piggy bank stays locked, and no purchase panel shows.
		Do ("click GameOverScript.PurchaseIAPPressed");
		Wait (1);
		Assert.True (state.shopOn);
		Assert.Contains ("Shop/infoPanel/infoBallNameText: Piggy Bank", Do ("show"));
		Assert.Equal ("purchase of ball.51 failed: not paid", Host.lastActions ["billing"]);
		Assert.False (state.piggyBankUnlocked);
		Assert.False (Shown (state.shop.purchasePanel));

		Do ("click GameState.ShopClose");
		// Closing the shop keeps ball 1 in play rather than the locked piggy bank. The next game
		// over shows the picture made from the in-game screenshot texture.
		Assert.Equal (1, GameState.currentBallId);
		EndGame ();
		Assert.True (Shown (state.gameOver.Polaroid));
		Assert.Same (state.inGamescreenshotRenderTexture, state.gameOver.RawImage.GetComponent<RawImage> ().texture);
		Launch ();
		// Ball 1 is still current after a relaunch.
		Assert.Equal (1, GameState.currentBallId);
	}

	[Fact]
	public void GameOverPlaysAgainSharesAndCelebratesANewBest ()
	{
		Launch ();
		Shoot ();
		Wait (2);
		EndGame ();
		// After one clean shot the score is 3. The first share press brings up the replay button.
		// The later press records a share of "Score 3" with a 640x1136 picture.
		Do ("click GameOverScript.ShareButtonPressed");
		Assert.True (Shown (state.gameOver.ShareReplayButton));
		Do ("click GameState.ShareReplay");
		Assert.Equal ("showed the replay sharing dialog", Host.lastActions ["replays"]);
		Do ("click GameOverScript.ShareButtonPressed");
		Assert.Equal ("shared \"Score 3\" with a 640x1136 picture", Host.lastActions ["share"]);

		Do ("click GameState.PlayAgain");
		Assert.False (state.gameOverOn);
		Assert.Contains ("screens: game", Do ("show"));
		Shoot ();
		Wait (2);
		// 9 beats the stored 3, so the new-best panel opens with its replay share. Closing it
		// leaves the main score text showing 9.
		state.currentPoints = 9;
		EndGame ();
		Assert.Contains ("GameOver/newBestPanel/newBestpointsText: New best!", Do ("show"));
		Assert.True (Shown (state.gameOver.newBestShareReplay));
		Do ("click GameOverScript.NewBestScoreClose");
		Assert.False (Shown (state.gameOver.newBestPanel));
		Assert.Contains ("GameOver/pointsMainText: 9", Do ("show"));
	}

	[Fact]
	public void TheFreeGiftOpensCreditsTheGiftAndSaysWhenTheNextComes ()
	{
		Launch ();
		state.totalGamesPlayed = 3;
		EndGame ();
		Do ("click GameState.FreeGiftShow");
		Assert.Contains ("FreeGift/suitcaseClosed/tapText: Tap to open", Do ("show"));
		// Tapping the closed suitcase opens it and credits 100 coins, which also fly across the
		// screen as coin images.
		Do ("tap 320 500");
		Wait (1.5f);
		Assert.Equal (100, state.totalCoins);
		Assert.Contains ("FreeGift/coinsWrapper/coinsText: 100", Do ("show"));
		Assert.Contains (state.uiCoins, coin => coin.activeInHierarchy);
		Wait (1.5f);
		// Three seconds after opening, the text gives the time to the next gift as 0:10.
		Assert.Contains ("FreeGift/nextGiftText: Next gift in 0:10", Do ("show"));
		// Closing the gift clears firstFreeGift, so the game over now offers the prize instead.
		Do ("click GameState.FreeGiftClose");
		Assert.False (state.firstFreeGift);
		Assert.Contains ("GameOver/WinPrizeButton/WinPrizeReadyText: Win a prize", Do ("show"));
	}

	[Fact]
	public void AWonPrizeIsUnlockedShownAndPlayedWith ()
	{
		Launch ();
		state.totalCoins = 150;
		Do ("click GameState.WinPrizeShow");
		Do ("click WinPrizeScript.PrizeSelected 1");
		// The prize costs 100, so 150 coins become 50. The won ball is unlocked and named, and
		// with 50 left the win-again button is disabled.
		Wait (5);
		GameState.ShopItem won = state.winPrize.wonItemBall;
		Assert.True (won.unlocked);
		Assert.Equal (50, state.totalCoins);
		Assert.Contains ("WinPrize/PrizeNameText: " + won.description, Do ("show"));
		Assert.False (state.winPrize.WinPrizeAgainButton.GetComponent<Button> ().enabled);
		// Play makes the won ball the current one, closes the prize and returns to the game.
		Do ("click WinPrizeScript.Play");
		Assert.Equal (won.id, GameState.currentBallId);
		Assert.False (state.winPrizeOn);
		Assert.Contains ("screens: game", Do ("show"));

		state.totalCoins = 200;
		Do ("click GameState.WinPrizeShow");
		// With 200 coins, 100 remain after the prize, which enables win-again. Pressing it shows
		// both prize boxes again.
		Do ("click WinPrizeScript.PrizeSelected 2");
		Wait (5);
		Assert.True (state.winPrize.WinPrizeAgainButton.GetComponent<Button> ().enabled);
		Do ("click WinPrizeScript.WinAgain");
		Assert.True (Shown (state.winPrize.PrizeBoxBall) && Shown (state.winPrize.PrizeBoxCharacter));
		Do ("click GameState.WinPrizeClose");
		Assert.Contains ("screens: game", Do ("show"));
	}

	[Fact]
	public void TheShopBrowsesButBuysNothingUnpaidAndKeepsAnUnlockedBall ()
	{
		Launch ();
		state.firstWinPrize = false;
		Do ("click GameState.ShopShow");
		// Dragging 120 pixels left selects ball 2, priced $0.99. Buying it without payment leaves
		// it locked and shows no purchase panel.
		Do ("drag 400 300 280 300");
		Wait (2);
		Assert.Equal (2, state.shop.selectedBallIndex);
		Assert.Contains ("Shop/buyButton/buyButtonText: $0.99", Do ("show"));
		Do ("click GameState.PurchaseCurrentItem");
		Assert.False (GameState.shopItems [2].unlocked);
		Assert.False (Shown (state.shop.purchasePanel));

		Do ("click ShopScript.Overview");
		// From the overview, a tap at 60,950 picks ball 0 and a tap at 320,870 picks the unlocked
		// ball 10.
		Do ("tap 60 950");
		Wait (1);
		Assert.Equal (0, state.shop.selectedBallIndex);
		GameState.shopItems [10].unlocked = true;
		Do ("click ShopScript.Overview");
		Do ("tap 320 870");
		Wait (1);
		Assert.Equal (10, state.shop.selectedBallIndex);
		Do ("click GameState.ShopClose");
		// Closing the shop keeps the unlocked ball 10 as current and puts its sprite on the
		// in-game ball.
		Assert.Equal (10, GameState.currentBallId);
		Assert.Equal ("ball10", state.IngameBallImage.GetComponent<SpriteRenderer> ().sprite.name);
	}

	[Fact]
	public void APaidPiggyBankUnlocksWithAFlash ()
	{
		Launch ();
		// Setting Unibiller.paid lets the purchase succeed. With ball 51 current, the shop opens
		// on it and its info shows string 50.
		Unibiller.paid = true;
		GameState.currentBallId = 51;
		Do ("click GameState.ShopShow");
		Do ("click ShopScript.InfoOnCurrentItem");
		Assert.Contains ("Shop/infoPanel/infoBallText1: " + GameState.GetLocalisedString (50), Do ("show"));
		// Buying from the info panel unlocks both the piggy bank and ball 51 and shows the flash.
		// Closing keeps 51 as current.
		Do ("click ShopScript.InfoBuy");
		Assert.True (state.piggyBankUnlocked);
		Assert.True (GameState.shopItems [51].unlocked);
		Assert.True (Shown (state.shop.PurchaseFlashPanel));
		Do ("click GameState.ShopClose");
		Assert.Equal (51, GameState.currentBallId);
	}

	[Fact]
	public void CharactersBrowseTakeSkinColoursAndKeepAnUnlockedCharacter ()
	{
		Launch ();
		GameState.characterItems [3].unlocked = true;
		Do ("click GameState.CharactersShow");
		// A 180-pixel drag left shows character 2 at $1.99. A second drag reaches character 3,
		// which was unlocked above.
		Do ("drag 400 300 220 300");
		Wait (2);
		Assert.Contains ("Characters/characterNameText: " + GameState.characterItems [2].description, Do ("show"));
		Assert.Contains ("Characters/buyButton/buyButtonText: $1.99", Do ("show"));
		Do ("drag 400 300 220 300");
		Wait (2);
		Do ("click CharactersScript.SkinButtonPressed 3");
		// The last skin button wins: colour 5 is stored and written into the material's
		// _Color1out.
		Do ("click CharactersScript.SkinButtonPressed 5");
		Assert.Equal (5, state.skinColor);
		Assert.Equal (GameState.skinColor5, state.normalSkinSprite.GetColor ("_Color1out"));
		Do ("click GameState.CharactersClose");
		// Closing keeps the unlocked character 3 and switches the player to its sprite.
		Assert.Equal (3, GameState.currentCharacter);
		Assert.Equal ("character03_0", player.GetComponent<SpriteRenderer> ().sprite.name);
	}

	[Fact]
	public void TheAlbumShowsALockedEnvironmentsBallsAndKeepsAnUnlockedOne ()
	{
		Launch ();
		Do ("click GameState.AlbumShow");
		// A 300-pixel drag left reaches environment 2, which is locked with none of its five
		// balls. Its balls are shown.
		Do ("drag 400 300 100 300");
		Wait (2);
		Assert.Equal (2, state.album.selectedEnv);
		Assert.Contains ("Album/Buttons/lockedButton: 0/5", Do ("show"));
		Assert.True (Shown (state.album.ballsHolder));
		Do ("click AlbumScript.LockedButtonPressed");
		Wait (0.1f);
		// The locked button makes ball image 1 move off -120 within 0.1 seconds.
		Assert.NotEqual (-120f, state.album.ballImages [1].transform.localPosition.x);
		Do ("click GameState.AlbumClose");
		// Closing leaves environment 1 in use, because environment 2 is still locked.
		Assert.Equal (1, GameState.currentEnv);

		// Once environment 3's balls are unlocked, the album opens on it. Closing makes it current
		// and sets background env03.
		foreach (int id in GameState.envItems [3].ballsNeededIds) {
			GameState.shopItems [id].unlocked = true;
		}
		state.UnlockEnvironments ();
		Do ("click GameState.AlbumShow");
		Wait (1);
		Assert.Contains ("Album/envNameText: " + GameState.envItems [3].description, Do ("show"));
		Do ("click GameState.AlbumClose");
		Assert.Equal (3, GameState.currentEnv);
		Assert.Equal ("env03", state.environmentBackground.sprite.name);
	}

	[Fact]
	public void SettingsChangeLanguageSoundAndReplaysRestoreNothingAndOpenLinks ()
	{
		Launch ();
		Do ("click GameState.Home");
		Do ("click GameState.SettingsShow");
		Assert.Contains ("Settings/UIMain/versionText: " + GameState.versionNumber, Do ("show"));
		// Language 1 renames the sound button. Restore with nothing bought reports that there is
		// nothing to restore.
		Do ("click SettingsScript.Language true");
		Do ("click SettingsScript.ChangeLanguage 1");
		Assert.Contains ("Settings/UIMain/SoundButton: Sonido", Do ("show"));
		Do ("click SettingsScript.RestoreIAP");
		Assert.Contains ("Settings/UIMain/RestoreIAPStatusText: No hay nada que restaurar", Do ("show"));
		Do ("click SettingsScript.RecordReplay");
		// The record button leaves recordingOn off.
		Assert.False (state.recordingOn);
		Do ("click SettingsScript.ShowEveryplay");
		Assert.Equal ("showed /feed/game", Host.lastActions ["replays"]);
		Do ("click SettingsScript.BradetoButton");
		Assert.StartsWith ("opened http", Host.lastActions ["url"]);
		Do ("click SettingsScript.Credits true");
		Assert.True (Shown (state.settings.UICredits));
		Do ("click SettingsScript.Credits false");
		Do ("click SettingsScript.Sound");
		// The sound was just turned off, so closing the settings must make no audio. The menu text
		// is now in language 1.
		Host.lastActions.Remove ("audio");
		Do ("click GameState.SettingsClose");
		Assert.False (Host.lastActions.ContainsKey ("audio"));
		Assert.Contains ("MainMenu/TimeTrialButton: Contrarreloj", Do ("show"));
		// Sound off and language 1 both survive a relaunch.
		Launch ();
		Assert.False (GameState.soundOn);
		Assert.Equal (1, GameState.currentGameLanguage);
	}
}
