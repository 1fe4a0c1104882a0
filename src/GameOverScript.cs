/*
 * Runs the game-over screen. Init lays out the score, the best-score line and the coin total. It
 * then picks a few helper buttons (free gift, ad reward, win prize, rate us), or an in-app
 * purchase offer or screenshot polaroid when none qualify, and slides them in from the left with
 * staggered coroutines. Per-game counters on GameState.Instance drop by one on every Init and are
 * reset to random values when their offer shows, which spaces offers out. NewBestScore swaps the
 * layout for a celebration panel that Update fills with pooled falling balls, and
 * NewBestScoreClose returns to the animated Init. Update blinks ready buttons and re-runs Init
 * without animation when a timer or ad turns ready.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;

public class GameOverScript : MonoBehaviour {
	/// <summary>
	/// Size of the celebration ball pool. Start builds the array from this value, and
	/// NewBestScoreClose and Update loop up to it rather than to uiballs.Length, so it must match
	/// the array built in Start.
	/// </summary>
	static public int uiballsCount = 40;

	/// <summary>
	/// Time of the last Init. Update counts the blink phase from here, so every helper starts in
	/// its "on" phase: floor(0 * 1.5) % 2 == 0, and it switches after about 0.67 s.
	/// </summary>
	private float blinkStart;

	/// <summary>
	/// The earn-coins button has two text sets: the plain set for a claimed reward (button
	/// disabled) and the Ready set for an ad waiting to be watched (button enabled). Init shows
	/// only one set at a time.
	/// </summary>
	public GameObject EarnCoinsButton;
	public GameObject EarnCoinsText;
	public GameObject EarnCoinsValueText;
	public GameObject EarnCoinsImage;
	public GameObject EarnCoinsWrapper;
	public GameObject EarnCoinsReadyText;
	public GameObject EarnCoinsReadyValueText;
	public GameObject EarnCoinsReadyImage;
	public GameObject EarnCoinsWrapperReady;
	public GameObject EarnCoinsButtonImage;
	public GameObject EarnCoinsHighlight;

	/// <summary>
	/// FreeGiftText carries the countdown while the timer runs. FreeGiftReadyText, the button image
	/// and the highlight replace it once the timer has elapsed.
	/// </summary>
	public GameObject FreeGiftButton;
	public GameObject FreeGiftText;
	public GameObject FreeGiftReadyText;
	public GameObject FreeGiftButtonImage;
	public GameObject FreeGiftHighlight;

	/// <summary>
	/// ToGoText, ToGoCountText and EndText build the "coins to go" sentence around the missing
	/// count. ReadyText is shown instead once totalCoins reaches 100.
	/// </summary>
	public GameObject WinPrizeButton;
	public GameObject WinPrizeToGoText;
	public GameObject WinPrizeToGoCountText;
	public GameObject WinPrizeEndText;
	public GameObject WinPrizeReadyText;
	public GameObject WinPrizeButtonImage;
	public GameObject WinPrizeHighlight;
	public GameObject WinPrizeCoinsWrapper;

	public GameObject RateUsButton;
	public GameObject RateUsButtonImage;
	public GameObject RateUsHighlight;

	/// <summary>
	/// Shared by both purchase offers: the piggy bank (id 51) and a random locked ball. ExtraInfo
	/// is shown only for the piggy bank.
	/// </summary>
	public GameObject BallIAPButton;
	public GameObject BallNameText;
	public GameObject BallImage;
	public GameObject BallPrice;
	public GameObject ExtraInfo;
	public GameObject ExtraInfoBg;

	/// <summary>
	/// Polaroid frames RawImage, which shows the in-game screenshot render texture when no helper
	/// or offer was chosen.
	/// </summary>
	public GameObject Polaroid;
	public GameObject RawImage;
	public GameObject HomeButton;
	public GameObject ShareScoreButton;
	public GameObject ShareReplayButton;
	public GameObject PlayButton;

	public GameObject pointsMainText;
	public GameObject pointsMainTextBg;
	public GameObject pointsText;
	public GameObject coinsTextWrapper;
	public GameObject coinsMainText;
	public GameObject scoreText;


	// new best panel
	public bool newBestOn = false;
	/// <summary>
	/// Celebration panel shown by NewBestScore in place of the normal layout. While newBestOn is
	/// set, Update animates this panel instead of blinking the helpers.
	/// </summary>
	public GameObject newBestPanel;
	public GameObject newBestpointsMainText;
	public GameObject newBestpointsText;
	public GameObject newBestShareImageWide;
	public GameObject newBestShareImage;
	public GameObject newBestShareReplay;
	public GameObject UIBallsHolder;
	/// <summary>
	/// Last ball spawn time. Update releases at most one ball per 0.05 s, so about 20 balls per
	/// second.
	/// </summary>
	private float lastBallTime;
	/// <summary>
	/// 90 % of the game UI's size. It bounds where new-best balls spawn.
	/// </summary>
	private Vector2 screenSize;


	/// <summary>
	/// First share press reveals the replay button, the second press shares. Init folds it back
	/// each time.
	/// </summary>
	private bool shareUnfolded = false;
	/// <summary>
	/// Resting height of the share buttons, read before any slide moves them. The replay button
	/// slides 100 units above it and Init puts it back here.
	/// </summary>
	private float sharePosY;

	public GameObject[] uiballs;

	public GameObject BottomButtons;
	public GameObject BottomButtonsNewBest;

	void Awake (){
		// Read in Awake so the value comes from the editor layout and not from a position left by
		// an earlier slide.
		sharePosY = ShareScoreButton.transform.localPosition.y;
		newBestOn = false;
	}

	// Use this for initialization
	void Start () {
		// Builds the whole pool up front, inactive and parented to UIBallsHolder. Passing false
		// keeps the prefab's local layout instead of its world placement.
		uiballs = new GameObject[uiballsCount];
		for (int i = 0; i < uiballsCount; i++) {
			uiballs[i] = Instantiate(Resources.Load(GameState.prefabsPath+"UIBall"), Vector3.zero, Quaternion.identity) as GameObject;
			uiballs[i].SetActive(false);
			uiballs[i].transform.SetParent(UIBallsHolder.transform, false);
		}
		lastBallTime=Time.time;

		screenSize = GameState.Instance.UIGame.GetComponent<RectTransform> ().sizeDelta*0.9f;

		// Must run after the pool exists because it walks uiballs.
		UpdateBallImage();
	}
	
	void OnEnable () {
	}

	/// <summary>
	/// On resume, rebuilds the layout without animation so the gift timer and ad readiness reflect
	/// the time spent paused. It skips this in new-best mode because Init would hide the
	/// celebration panel.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
        // display content if game over was active
		if (!pauseStatus && !newBestOn) {
			Init(false);
		}
	}

	/// <summary>
	/// Loads the sprite named "ball" plus the two-digit current id (7 gives "ball07") and gives
	/// every pooled ball a 100-unit height with width scaled by the sprite's aspect. A sprite 1.5
	/// wide and 1 high gives 150 x 100.
	/// </summary>
	public void UpdateBallImage () {
		Sprite tempSprite = Resources.Load<Sprite>(GameState.spritesPath+"ball" + GameState.currentBallId.ToString("D2"));
		for (int i=0; i<uiballs.Length; i++) {
			uiballs[i].GetComponent<RectTransform>().sizeDelta=new Vector2 (100f*(tempSprite.bounds.size.x/tempSprite.bounds.size.y), 100f);
			uiballs[i].GetComponent<Image>().sprite = tempSprite;
		}
	}

	/// <summary>
	/// Argument-free entry for UI event bindings. It always takes the unfolding path.
	/// </summary>
	public void ShareButtonPressed () {
		ShareButtonPressed (true);
	}

	/// <summary>
	/// With recording enabled and a recording ready or still running, the first press unfolds the
	/// replay button and a later press shares. In every other case it shares at once. Passing false
	/// always shares directly.
	/// </summary>
	public void ShareButtonPressed (bool _unfold) {
		if (_unfold) {
			if (GameState.Instance.canRecord && GameState.Instance.recordingOn) {
				if (GameState.Instance.recordingReady || Everyplay.IsRecording ()) {
					// Everyplay recording went fine - make Share button offer to share the recording along with the post
					if (shareUnfolded) {
						GameState.Instance.Share();
					}else {
						shareUnfolded = true;
						ShareReplayButton.SetActive (true);
						// No delay and no slide sound. It rises from sharePosY to 100 units above
						// it.
						StartCoroutine (SlideToPos(ShareReplayButton, 0f, new Vector2(ShareReplayButton.transform.localPosition.x, sharePosY+100f), false, 0));
					}
				} else {
					// could not save the video successfully, so just proceed with normal share
					GameState.Instance.Share ();
				}
			} else {
				// noweb or Everyplayt, so just proceed with a normal share
				GameState.Instance.Share ();
			}
		} else {
			GameState.Instance.Share();
		}
	}

	public void PurchaseIAPPressed () {
		// Logs a design event tagged with the offered item's iap_id before any state changes.
		GameAnalytics.NewDesignEvent("button:IAPoffer:"+GameState.Instance.getShopItemById(GameState.Instance.ballIAPId).iap_id.ToString());
		GameState.Instance.PlayAgain();
		GameState.randomBall = false;
		// The offered id becomes currentBallId, with random ball switched off, before the shop is
		// shown and PurchaseCurrentItem runs.
		GameState.currentBallId = GameState.Instance.ballIAPId;
		GameState.Instance.ShopShow ();
		if (GameState.Instance.ballIAPId == 51) {
			GameState.Instance.shop.InfoOnCurrentItem();
		}
		GameState.Instance.PurchaseCurrentItem ();
	}

	/// <summary>
	/// Hides every pooled ball, clears both new-best flags and the panel, then plays the full
	/// animated game-over layout.
	/// </summary>
	public void NewBestScoreClose () {
		for (int i = 0; i < uiballsCount; i++) {
			uiballs[i].SetActive(false);
		}
		GameState.Instance.showNewBestScore = false;
		newBestOn = false;
		newBestPanel.SetActive (false);
		Init (true);
	}

	public void NewBestScore () {
		// get rid of helper buttons
		EarnCoinsButton.SetActive(false);
		FreeGiftButton.SetActive (false);
		WinPrizeButton.SetActive (false);
		RateUsButton.SetActive (false);
		Polaroid.SetActive (false);
		HomeButton.SetActive (false);
		ShareScoreButton.SetActive (false);
		ShareReplayButton.SetActive (false);
		PlayButton.SetActive (false);

		scoreText.SetActive (false);
		pointsMainText.SetActive (false);
		pointsMainTextBg.SetActive (false);
		pointsText.SetActive (false);
		coinsTextWrapper.SetActive (false);

		GameState.Instance.UpdateCups (true);
		
		newBestpointsMainText.GetComponent<Text> ().text = GameState.Instance.currentPoints.ToString ();
		newBestpointsText.GetComponent<Text> ().text = GameState.GetLocalisedString(36);

		// Recomputed here because the UI size read in Start may no longer match.
		screenSize = GameState.Instance.UIGame.GetComponent<RectTransform> ().sizeDelta*0.9f;

		// Random.Range with ints excludes its upper bound, so this picks crowd-01 to crowd-07 and
		// the clap line picks clap-01 to clap-05.
		GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "crowd-0" + Random.Range(1, 8).ToString()) as AudioClip, transform.position, 1f, 1f);
		GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "clap-0" + Random.Range(1, 6).ToString()) as AudioClip, transform.position, 1f, 1f);
		GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "button-up-play") as AudioClip, transform.position, 1f, 0.35f);
		newBestOn=true;
		// Cleared so the celebration is not triggered a second time for the same score.
		GameState.Instance.showNewBestScore = false;
		// The bottom bar starts 200 units below its rest position and slides to zero after 0.3 s.
		BottomButtonsNewBest.transform.localPosition = new Vector2 (0, -200f);

		// Shows the replay share option only while recording is enabled, on, and running.
		// Otherwise a single wide share image replaces both.
		if (GameState.Instance.canRecord && GameState.Instance.recordingOn && Everyplay.IsRecording ()) {
			newBestShareImage.SetActive(true);
			newBestShareReplay.SetActive(true);
			newBestShareImageWide.SetActive(false);
		} else {
			newBestShareImageWide.SetActive(true);
			newBestShareImage.SetActive(false);
			newBestShareReplay.SetActive(false);
		}
		newBestPanel.SetActive (true);
		BottomButtonsNewBest.SetActive (true);
		StartCoroutine (SlideToPos(BottomButtonsNewBest, 0.3f, Vector2.zero, false, 0));
	}

	/// <summary>
	/// With _animate true, each element starts one screen width to the left and slides in on a
	/// stagger. With false, everything snaps into place, which is how OnApplicationPause and Update
	/// refresh the screen.
	/// </summary>
	public void Init (bool _animate) {

		newBestOn = false;
		newBestPanel.SetActive (false);

		// Sliding from -screenWidth starts an element a full screen width off to the left.
		float screenWidth = GameState.Instance.UIGame.GetComponent<RectTransform> ().sizeDelta.x;

		// Stretches the extra-info background to the full screen width and keeps its height.
		ExtraInfoBg.GetComponent<RectTransform> ().sizeDelta=new Vector2 (screenWidth, ExtraInfoBg.GetComponent<RectTransform> ().sizeDelta.y);

		// animate score into place from left
		scoreText.SetActive (true);
		if (_animate) {
			scoreText.transform.localPosition = new Vector2 (-screenWidth, scoreText.transform.localPosition.y);
			StartCoroutine (SlideToPos(scoreText, 0f, new Vector2 (0f, scoreText.transform.localPosition.y), true, 0));
		} else {
			scoreText.transform.localPosition = new Vector2 (0f, scoreText.transform.localPosition.y);
		}

		// animate score into place from left
		pointsMainText.SetActive (true);
		// Resets the scale so the later bump always starts from 1.
		pointsMainText.transform.localScale = Vector2.one;
		pointsMainText.GetComponent<Text> ().text = GameState.Instance.currentPoints.ToString ();
		if (_animate) {
			pointsMainText.transform.localPosition = new Vector2 (-screenWidth, pointsMainText.transform.localPosition.y);
			StartCoroutine (SlideToPos(pointsMainText, 0f, new Vector2 (0f, pointsMainText.transform.localPosition.y), true, 0));
		} else {
			pointsMainText.transform.localPosition = new Vector2 (0f, pointsMainText.transform.localPosition.y);
		}
		pointsMainTextBg.SetActive (false);

		// Always parked off-screen first. The non-animated branch below puts it back at zero.
		pointsText.transform.localPosition = new Vector2 (-screenWidth, pointsText.transform.localPosition.y);
		pointsText.SetActive (true);
		// The best line shows only in time trial or challenge mode with a best above -10000. It
		// stays empty for the first two games. Otherwise it shows localised string 36 for a new
		// best, or string 26 followed by the stored best.
		if (GameState.currentGameState == gameState.TimeTrialGame && GameState.Instance.bestScoreTimeTrial > -10000) {
				// Time trial mode and there's a best score
			if (GameState.Instance.totalGamesPlayed < 2) {
					pointsText.GetComponent<Text> ().text = string.Empty;
				} else {
					if (GameState.Instance.newBestScore) {
						pointsText.GetComponent<Text> ().text = GameState.GetLocalisedString(36);
					}else {
						pointsText.GetComponent<Text> ().text = GameState.GetLocalisedString(26) + " " + GameState.Instance.bestScoreTimeTrial;
					}
				}
		} else if (GameState.currentGameState == gameState.ChallengeGame && GameState.Instance.bestScoreChallenge > -10000) { // Challenge mode and there's a best score
			if (GameState.Instance.totalGamesPlayed < 2) {
				pointsText.GetComponent<Text> ().text = string.Empty;
			} else {
				if (GameState.Instance.newBestScore) {
					pointsText.GetComponent<Text> ().text = GameState.GetLocalisedString(36);
				}else {
					pointsText.GetComponent<Text> ().text = GameState.GetLocalisedString(26) + " " + GameState.Instance.bestScoreChallenge;
				}
			}
		} else { // no best score
			pointsText.GetComponent<Text> ().text = string.Empty;
		}
		if (_animate) {	
			StartCoroutine (SlideToPos (pointsText, 0f, new Vector2 (0f, pointsText.transform.localPosition.y), true, 0));
		} else {
			pointsText.transform.localPosition = new Vector2 (0f, pointsText.transform.localPosition.y);
		}

		// animate coin icon & text
		coinsTextWrapper.SetActive (true);
		coinsMainText.GetComponent<Text> ().text = GameState.Instance.totalCoins.ToString ();

		// Raise button UI
		BottomButtons.transform.localPosition = new Vector2 (0, -200f);
		HomeButton.SetActive (true);
		// Folds the share options back to the single button at its resting height.
		shareUnfolded = false;
		ShareScoreButton.SetActive (true);
		ShareReplayButton.SetActive (false);
		ShareReplayButton.transform.localPosition = new Vector2 (ShareReplayButton.transform.localPosition.x, sharePosY);
		PlayButton.SetActive (true);

		// show BottomButtons, but with its start pos offscreen
		bool turnOnAdButton = false;
		bool turnOnFreeGiftButton = false;
		bool turnOnWinPrizeButton = false;
		bool turnOnIAPButton = false;
		bool turnOnRateUsbutton = false;
		bool turnOnScreenshotUI = false;

		// Every Init counts as one tick for each counter, including the non-animated calls from
		// OnApplicationPause and Update. An offer becomes eligible again when its counter reaches
		// zero or below.
		GameState.Instance.adsCounter--;
		GameState.Instance.winPrizeCounter--;
		GameState.Instance.winPrizeNeededCounter--;
		GameState.Instance.freeGiftCounter--;
		GameState.Instance.ballIAPCounter--;
		GameState.Instance.piggyIAPCounter--;
		GameState.Instance.rateUsCounter--;
		int addedHelpers = 0;

		// Priority chain: nothing at all (not even the polaroid) for the first three games, then
		// the first free gift, then the first win prize, and only after those the common path.
		if (GameState.Instance.totalGamesPlayed < 3) {
			// don't show anything until after the 3rd game over screen
		} else if (GameState.Instance.firstFreeGift) {
			// give away free gift after the 3 games played
			turnOnFreeGiftButton = true;
			addedHelpers++;
		} else if (GameState.Instance.firstWinPrize) {
			// give away win prize after the free gift.
			turnOnWinPrizeButton = true;
			addedHelpers++;
		} else {
			// enough games - common code path!

			// is free gift available?
			System.TimeSpan timeLeft = GameState.Instance.unbiasedTimerEndTimestamp - UnbiasedTime.Instance.Now ().AddMinutes (-1);
			if (timeLeft.TotalSeconds <= 60) {
				turnOnFreeGiftButton = true;
				addedHelpers++;
			}

			// is ad clicked for coins
			if (GameState.Instance.adClaimed) {
				turnOnAdButton = true;
				addedHelpers++;
			}

			// does throwing this rate us modal make sense
			if (!turnOnAdButton && !GameState.Instance.rateUsPressed && addedHelpers < 2 && GameState.Instance.totalGamesPlayed >= 15 && GameState.Instance.rateUsCounter <= 0 && ((GameState.currentGameState == gameState.ChallengeGame && GameState.Instance.currentPoints >= 10) || (GameState.currentGameState == gameState.TimeTrialGame && GameState.Instance.currentPoints >= 30))) {
				turnOnRateUsbutton = true;
				GameState.Instance.rateUsCounter = Random.Range(2, 5);
				addedHelpers++;
			}

			// enough games - common code path!
			if (!turnOnAdButton && !turnOnRateUsbutton && GameState.Instance.IsAdReady() && GameState.Instance.adsCounter <= 0) {
				turnOnAdButton = true;
				GameState.Instance.adsCounter = Random.Range(1, 4);
				addedHelpers++;
			}

			// is win prize available?
			if (!turnOnWinPrizeButton) {
				// Win prize may be a third helper only when the two already chosen include the
				// claimed-ad button. It needs 100 coins, and its counter restarts at 1 to 3.
				if (addedHelpers < 2 || (addedHelpers == 2 && turnOnAdButton && GameState.Instance.adClaimed)) {
					if (GameState.Instance.totalCoins >= 100 && GameState.Instance.winPrizeCounter <= 0) {
						turnOnWinPrizeButton = true;
						GameState.Instance.winPrizeCounter = Random.Range(1, 4);
						addedHelpers++;
					}
				}
			}


			// fallback on free gift
			if (!turnOnFreeGiftButton && addedHelpers < 2 && timeLeft.TotalSeconds > 60 && GameState.Instance.freeGiftCounter <= 0 && GameState.Instance.lastFreeGiftTimeShown != timeLeft.Minutes) {

				turnOnFreeGiftButton = true;
				GameState.Instance.freeGiftCounter = Random.Range(3, 5);
				GameState.Instance.lastFreeGiftTimeShown = timeLeft.Minutes;
				addedHelpers++;
			}

			// fallback on win prize
			if (!turnOnWinPrizeButton && !turnOnFreeGiftButton && addedHelpers < 2 && GameState.Instance.totalCoins < 100&& GameState.Instance.winPrizeNeededCounter <= 0) {
				turnOnWinPrizeButton = true;
				GameState.Instance.winPrizeNeededCounter = Random.Range(3, 5);
				addedHelpers++;
			}

			// nothing to show? offer a purchase or the screenshot
			if (addedHelpers == 0) {
				if (!GameState.Instance.piggyBankUnlocked && GameState.Instance.piggyIAPCounter<=0 && GameState.Instance.billerReady && GameState.Instance.totalGamesPlayed > 10 && GameState.Instance.totalGiftsClaimed > 2) {
					turnOnIAPButton = true;
					GameState.Instance.ballIAPId = 51;
					GameState.Instance.piggyIAPCounter = Random.Range(10, 20);
					addedHelpers++;
				} else if (GameState.Instance.ballIAPCounter<=0 && GameState.Instance.billerReady && GameState.Instance.totalGamesPlayed > 10 && GameState.Instance.totalGiftsClaimed > 2) {
					turnOnIAPButton = true;
					GameState.Instance.ballIAPId = GameState.Instance.PickRandomLockedBallId();
					GameState.Instance.ballIAPCounter = Random.Range(4, 10);
					addedHelpers++;
				} else {
					turnOnScreenshotUI = true;
				}
			}
		}

		// mark when animating so we can end blink
		blinkStart = Time.time;

		// animate buttons into place
		float buttonDelay = 0.22f;
		float scootingDelay = 0.2f;
		int barkingOrder = 0;

		/* rateus button */
		if (turnOnRateUsbutton) {
			RateUsButton.SetActive(true);
			RateUsButtonImage.SetActive(true);
			RateUsHighlight.SetActive(false);
			if (_animate) {
				RateUsButton.transform.localPosition = new Vector2 (-screenWidth, RateUsButton.transform.localPosition.y);
				StartCoroutine (SlideToPos (RateUsButton, scootingDelay, new Vector2 (0f, RateUsButton.transform.localPosition.y), true, barkingOrder));
				scootingDelay += buttonDelay;
				barkingOrder++;
			} else {
				RateUsButton.transform.localPosition = new Vector2 (0f, RateUsButton.transform.localPosition.y);
			}
		} else {
			RateUsButton.SetActive(false);
		}

		/* screenshot button */
		if (turnOnScreenshotUI) {
			// The uvRect height becomes the screen's width-to-height ratio, so a 1080x1920 screen
			// samples 0.5625 of the texture's height.
			RawImage.GetComponent<RawImage> ().texture = GameState.Instance.inGamescreenshotRenderTexture;
			Rect rectInit = RawImage.GetComponent<RawImage> ().uvRect;
			RawImage.GetComponent<RawImage> ().uvRect = new Rect(rectInit.x, rectInit.y, rectInit.width, (float)Screen.width / (float)Screen.height);
			Polaroid.SetActive (true);
			if (_animate) {
				Polaroid.transform.localPosition = new Vector2 (-screenWidth, Polaroid.transform.localPosition.y);
				StartCoroutine (SlideToPos (Polaroid, scootingDelay, new Vector2 (0f, Polaroid.transform.localPosition.y), true, barkingOrder));
				scootingDelay += buttonDelay;
				barkingOrder++;
			} else {
				Polaroid.transform.localPosition = new Vector2 (0f, Polaroid.transform.localPosition.y);
			}
		} else {
			Polaroid.SetActive (false);
		}

		/* earnCoins button */
		if (turnOnAdButton) {
			if (GameState.Instance.adClaimed) {
				EarnCoinsText.SetActive (true);
				// Drops the "{x}" placeholder from localised string 24. The value lives in its own
				// text object, and sibling order places the words before or after it.
				EarnCoinsText.GetComponent<Text> ().text = GameState.GetLocalisedString (24).Replace("{x}", string.Empty).Trim ();
				if (GameState.GetLocalisedString (24).IndexOf("{x}")==0) {
					// but the suffix before it
					EarnCoinsText.transform.SetAsLastSibling ();
				} else {
					// put the suffic after it
					EarnCoinsText.transform.SetAsFirstSibling ();
				}
				EarnCoinsValueText.SetActive (true);
				// Reward amount shown: 40 with the piggy bank unlocked, 20 without.
				EarnCoinsValueText.GetComponent<Text> ().text = GameState.Instance.piggyBankUnlocked ? "40" : "20";
				EarnCoinsImage.SetActive (true);
				EarnCoinsWrapper.SetActive (true);
				
				// hide READY texts
				EarnCoinsReadyText.SetActive (false);
				EarnCoinsReadyValueText.SetActive (false);
				EarnCoinsReadyImage.SetActive (false);
				EarnCoinsWrapperReady.SetActive (false);
				
				// set the right highlighting
				EarnCoinsButton.SetActive (true);
				EarnCoinsButtonImage.SetActive (false);
				EarnCoinsHighlight.SetActive (false);
				// Disabled in the claimed state. Update relies on the enabled flag to decide
				// whether to blink.
				EarnCoinsButton.GetComponent<Button> ().enabled = false;
				
				// do the deew
				if (_animate) {
					EarnCoinsButton.transform.localPosition = new Vector2 (-screenWidth, EarnCoinsButton.transform.localPosition.y);
					StartCoroutine (SlideToPos (EarnCoinsButton, scootingDelay, new Vector2 (0f, EarnCoinsButton.transform.localPosition.y), true, barkingOrder));
					scootingDelay += buttonDelay;
					barkingOrder++;
				} else {
					EarnCoinsButton.transform.localPosition = new Vector2 (0f, EarnCoinsButton.transform.localPosition.y);
				}
			} else if (GameState.Instance.IsAdReady () && !GameState.Instance.firstFreeGift && !GameState.Instance.firstWinPrize) {
				EarnCoinsText.SetActive (false);
				EarnCoinsValueText.SetActive (false);
				EarnCoinsImage.SetActive (false);
				EarnCoinsWrapper.SetActive (false);
				
				// show READY texts
				EarnCoinsReadyText.SetActive (true);
				EarnCoinsReadyText.GetComponent<Text> ().text = GameState.GetLocalisedString (25).Replace("{x}", string.Empty).Trim ();
				if (GameState.GetLocalisedString (25).IndexOf("{x}")==0) {
					// put the suffix before it
					EarnCoinsReadyText.transform.SetAsLastSibling ();
				} else {
					// put the suffic after it
					EarnCoinsReadyText.transform.SetAsFirstSibling ();
				}
				EarnCoinsReadyValueText.SetActive (true);
				EarnCoinsReadyValueText.GetComponent<Text> ().text = GameState.Instance.piggyBankUnlocked ? "40" : "20";
				EarnCoinsReadyImage.SetActive (true);
				EarnCoinsWrapperReady.SetActive (true);
				
				// set the right highlighting
				EarnCoinsButton.SetActive (true);
				EarnCoinsButtonImage.SetActive (true);
				EarnCoinsHighlight.SetActive (false);
				EarnCoinsButton.GetComponent<Button> ().enabled = true;
				
				// do the deew
				if (_animate) {
					EarnCoinsButton.transform.localPosition = new Vector2 (-screenWidth, EarnCoinsButton.transform.localPosition.y);
					StartCoroutine (SlideToPos (EarnCoinsButton, scootingDelay, new Vector2 (0f, EarnCoinsButton.transform.localPosition.y), true, barkingOrder));
					scootingDelay += buttonDelay;
					barkingOrder++;
				} else {
					EarnCoinsButton.transform.localPosition = new Vector2 (0f, EarnCoinsButton.transform.localPosition.y);
				}
			} else {
				EarnCoinsButton.SetActive (false);
			}
		} else {
			EarnCoinsButton.SetActive (false);
		}

		/* free gift button */
		if (turnOnFreeGiftButton) {
			// Same one-minute offset as above. The countdown is built from the Hours and Minutes
			// components, so 1 h 5 min shows as "1:05".
			System.TimeSpan timeLeft = GameState.Instance.unbiasedTimerEndTimestamp - UnbiasedTime.Instance.Now ().AddMinutes (-1);
			if (timeLeft.TotalSeconds > 60) {
				FreeGiftText.SetActive (true);
				FreeGiftReadyText.SetActive (false);
				FreeGiftButtonImage.SetActive (false);
				FreeGiftHighlight.SetActive (false);
				FreeGiftButton.GetComponent<Button> ().enabled = false;
				string timerString = System.String.Format("{0}:{1:D2}", timeLeft.Hours, timeLeft.Minutes);
				FreeGiftText.GetComponent<Text> ().text = GameState.GetLocalisedString (21) + " " + timerString;
				FreeGiftButton.SetActive (true); // just makes it deactivated.
			} else {
				FreeGiftText.SetActive (false);
				FreeGiftReadyText.SetActive (true);
				FreeGiftButtonImage.SetActive (true);
				FreeGiftHighlight.SetActive (false);
				FreeGiftButton.GetComponent<Button> ().enabled = true;
				FreeGiftButton.SetActive (true);
			}

			if (_animate) {
				FreeGiftButton.transform.localPosition = new Vector2 (-screenWidth, FreeGiftButton.transform.localPosition.y);
				StartCoroutine (SlideToPos (FreeGiftButton, scootingDelay, new Vector2 (0f, FreeGiftButton.transform.localPosition.y), true, barkingOrder));
				scootingDelay += buttonDelay;
				barkingOrder++;
			} else {
				FreeGiftButton.transform.localPosition = new Vector2 (0f, FreeGiftButton.transform.localPosition.y);
			}
		} else {
			FreeGiftButton.SetActive (false);
		}

		/* win prize button */
		if (turnOnWinPrizeButton) {
            // Win prize stays hidden while firstFreeGift is still set.
            if (GameState.Instance.firstFreeGift)
            {
				WinPrizeButton.SetActive(false);
			} else {
				if (GameState.Instance.totalCoins >= 100) {
					WinPrizeReadyText.SetActive (true);
					WinPrizeButtonImage.SetActive (true);
					WinPrizeHighlight.SetActive (false);
					WinPrizeButton.GetComponent<Button> ().enabled = true;
					WinPrizeButton.SetActive (true);
					WinPrizeCoinsWrapper.SetActive (false);
				} else {
					WinPrizeReadyText.SetActive (false);
					WinPrizeButtonImage.SetActive (false);
					WinPrizeHighlight.SetActive (false);
					WinPrizeButton.GetComponent<Button> ().enabled = false;
					// Coins still missing, for example 63 coins gives "37".
					WinPrizeToGoCountText.GetComponent<Text> ().text = (100 - GameState.Instance.totalCoins).ToString ();
					// Both branches assume localised string 22 contains "{x}". With the
					// placeholder first, the whole remaining text goes in ToGoText after the
					// count. Otherwise the text is split around it, and the +3 skips the
					// placeholder's three characters, so "Only {x} more" gives "Only " and "
					// more".
					if (GameState.GetLocalisedString (22).IndexOf ("{x}") == 0) {
						// put the suffix before it
						WinPrizeToGoText.GetComponent<Text> ().text = GameState.GetLocalisedString (22).Replace ("{x}", string.Empty).Trim ();
						WinPrizeEndText.GetComponent<Text> ().text = string.Empty;
						WinPrizeToGoText.transform.SetAsLastSibling ();
						WinPrizeEndText.transform.SetAsLastSibling ();
					} else {
						// put the suffic after it
						string tempText = GameState.GetLocalisedString (22);
						WinPrizeToGoText.GetComponent<Text> ().text = tempText.Substring (0, tempText.IndexOf ("{x}"));
						WinPrizeEndText.GetComponent<Text> ().text = tempText.Substring (tempText.IndexOf ("{x}") + 3, tempText.Length - (tempText.IndexOf ("{x}") + 3));
						WinPrizeToGoText.transform.SetAsFirstSibling ();
						WinPrizeEndText.transform.SetAsLastSibling ();
					}
					WinPrizeCoinsWrapper.SetActive (true);
					WinPrizeButton.SetActive (true);
				}

				if (_animate) {
					WinPrizeButton.transform.localPosition = new Vector2 (-screenWidth, WinPrizeButton.transform.localPosition.y);
					StartCoroutine (SlideToPos (WinPrizeButton, scootingDelay, new Vector2 (0f, WinPrizeButton.transform.localPosition.y), true, barkingOrder));
					scootingDelay += buttonDelay;
					barkingOrder++;
				} else {
					WinPrizeButton.transform.localPosition = new Vector2 (0f, WinPrizeButton.transform.localPosition.y);
				}
			}
		} else {
			WinPrizeButton.SetActive (false);
		}

		/* common iap button */
		if (turnOnIAPButton) {
			BallIAPButton.SetActive(true);
			BallNameText.SetActive (true);
			BallImage.SetActive (true);
			BallPrice.SetActive (true);

			// Without a positive offer id and a ready biller, the offer is hidden even though it
			// was chosen.
			if (GameState.Instance.ballIAPId > 0 && GameState.Instance.billerReady) {
				GameState.ShopItem item = GameState.Instance.getShopItemById(GameState.Instance.ballIAPId);
				Sprite tempSprite = Resources.Load<Sprite>(GameState.spritesPath+"ball" + item.id.ToString("D2"));
				BallNameText.GetComponent<Text>().text = item.description;
				BallImage.GetComponent<RectTransform>().sizeDelta=new Vector2 (100f*(tempSprite.bounds.size.x/tempSprite.bounds.size.y), 100f);
				BallImage.GetComponent<Image>().sprite = tempSprite;

                PurchasableItem pItem = Unibiller.GetPurchasableItemById(item.iap_id);
				
				// For these three currency codes the store's localised price string is used. Other
				// currencies get the price with two decimals and the code, for example "0.99 EUR".
				if (pItem.isoCurrencySymbol.Equals("USD") || pItem.isoCurrencySymbol.Equals("GBP") || pItem.isoCurrencySymbol.Equals("JPY")) {
					BallPrice.GetComponent<Text>().text = pItem.localizedPriceString;
				} else {
					BallPrice.GetComponent<Text>().text = pItem.priceInLocalCurrency.ToString("F2") + " " + pItem.isoCurrencySymbol;
				}

				// add the extra info for piggy bank purchase
				if (GameState.Instance.ballIAPId == 51) {
					ExtraInfo.SetActive (true);
				} else {
					ExtraInfo.SetActive (false);
				}
				
				if (_animate) {
					BallIAPButton.transform.localPosition = new Vector2 (-screenWidth, BallIAPButton.transform.localPosition.y);
					StartCoroutine (SlideToPos (BallIAPButton, scootingDelay, new Vector2 (0f, BallIAPButton.transform.localPosition.y), true, barkingOrder));
					scootingDelay += buttonDelay;
					barkingOrder++;
				} else {
					BallIAPButton.transform.localPosition = new Vector2 (0f, BallIAPButton.transform.localPosition.y);
				}
			} else {
				BallIAPButton.SetActive(false);
			}
		} else {
			BallIAPButton.SetActive(false);
		}

		// bump up the score
		if (_animate) {
			scootingDelay+=0.1f;
			StartCoroutine (BumpScale(pointsMainText, scootingDelay, Vector2.one, new Vector2(1.3f, 1.3f), "points"));
		}else {
			pointsMainText.transform.localScale = Vector2.one;
		}
		if (_animate) {
			scootingDelay+=0.3f;
			StartCoroutine (BumpScale(coinsTextWrapper, scootingDelay, Vector2.one, new Vector2(1.08f, 1.08f), "diamond-03"));
		}else {
			coinsTextWrapper.transform.localScale = Vector2.one;
		}

		// challenge mode words
		if (GameState.currentGameState == gameState.ChallengeGame) {
			// any letters unlocked?
			bool wordToSeeHere = false;
			// Only the first four letterUnlocked entries are checked. One unlocked letter is
			// enough to show the word.
			for (int i = 0; i < 4; i++) {
				if (GameState.Instance.player.letterUnlocked[i]) {
					wordToSeeHere = true;
					break;
				}
			}
			if (wordToSeeHere) {
				if (_animate) {
					scootingDelay+=0.1f;
					StartCoroutine (GameState.Instance.player.ShowGameOverWord (scootingDelay, true));
				} else {
					StartCoroutine (GameState.Instance.player.ShowGameOverWord (0f, false));
				}
			} else {
				GameState.Instance.player.wordGroup.SetActive(false);
			}
		} else {
			GameState.Instance.player.wordGroup.SetActive(false);
		}

		// Slides last, 0.1 s after the previous step, from the -200 park set earlier.
		BottomButtons.SetActive (true);
		if (_animate) {
			scootingDelay+=0.1f;
			StartCoroutine (SlideToPos(BottomButtons, scootingDelay, Vector2.zero, false, 0));
		} else {
			BottomButtons.transform.localPosition = Vector2.zero;
		}
	}

	/// <summary>
	/// Waits _delay, then reads the start position, so moves made during the wait become the start.
	/// It eases over 0.3 s with QuadEaseOut mapping elapsed time onto 0 to 1, plays the slide sound
	/// once past 90 %, and snaps to _finalPos because the last frame can stop short.
	/// </summary>
	IEnumerator SlideToPos(GameObject _object, float _delay, Vector2 _finalPos, bool _playSound, int _order) {
		yield return new WaitForSeconds(_delay);
		Vector2 startPos = _object.transform.localPosition;
		float timeStarted = Time.time;
		float duration = 0.3f;
		bool soundPlayed = false;
		
		while(Time.time - timeStarted <= duration){
			float t = GameState.QuadEaseOut(Time.time-timeStarted, 0f, 1f, duration);
			_object.transform.localPosition =  Vector2.Lerp(startPos, _finalPos, t);
			if (_playSound && !soundPlayed && t>0.9f) {
				GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "button-slide-04") as AudioClip, transform.position, 1f+_order*0f, 0.8f);
				soundPlayed = true;
			}
			yield return null;
		}
		_object.transform.localPosition = _finalPos;
	}

	/// <summary>
	/// Scales from _startScale to _finalScale in 0.1 s, plays _sound at the peak unless it is
	/// empty, eases back in another 0.1 s, and then snaps to the start scale.
	/// </summary>
	IEnumerator BumpScale (GameObject _object, float _delay, Vector2 _startScale, Vector2 _finalScale, string _sound) {
		yield return new WaitForSeconds(_delay);
		Vector2 startScale = _startScale;
		float timeStarted = Time.time;
		float duration = 0.1f;
		
		while(Time.time - timeStarted <= duration){
			float t = GameState.QuadEaseOut(Time.time-timeStarted, 0f, 1f, duration);
			_object.transform.localScale =  Vector2.Lerp(startScale, _finalScale, t);
			yield return null;
		}
		if (_sound != string.Empty) {
			GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + _sound) as AudioClip, transform.position, 1f, 0.3f);
		}
		
		timeStarted = Time.time;
		while(Time.time - timeStarted <= duration){
			float t = GameState.QuadEaseOut(Time.time-timeStarted, 0f, 1f, duration);
			_object.transform.localScale =  Vector2.Lerp(_finalScale, startScale, t);
			yield return null;
		}
		_object.transform.localScale = startScale;
	}

	void Update(){
		// make the different ad ready states blink 
		if (GameState.Instance.gameOverOn && !newBestOn) {
			// floor(elapsed * 1.5) changes every 0.67 s, so the phase alternates at that rate
			// starting from blinkStart.
			bool blinkOn = Mathf.FloorToInt ((Time.time - blinkStart) * 1.5f) % 2 == 0;
			if (RateUsButton.activeSelf) {
				RateUsButtonImage.GetComponent<Image>().color = blinkOn ? GameState.buttonPinkLightColor : Color.white;
				RateUsHighlight.SetActive (!blinkOn);
			} else {
				RateUsButtonImage.GetComponent<Image>().color = GameState.buttonPinkLightColor;
			}
			if (EarnCoinsButton.activeSelf) {
				// An enabled button means the Ready set should be visible. If its value text is
				// not, Init(false) rebuilds the layout, which also ticks the offer counters.
				if (EarnCoinsButton.GetComponent<Button>().enabled) {
					// make sure we got the right set of controls
					if (!EarnCoinsReadyValueText.activeSelf) {
						Init (false);
					}
					EarnCoinsButtonImage.GetComponent<Image>().color = blinkOn ? GameState.buttonPinkLightColor : Color.white;
					EarnCoinsHighlight.SetActive (!blinkOn);
				} else {
					EarnCoinsButtonImage.GetComponent<Image>().color = GameState.buttonPinkLightColor;
				}
			}
			if (FreeGiftButton.activeSelf) {
				// Same one-minute offset as in Init. When the timer ends while the countdown set
				// is showing, Init(false) switches the button to the ready set.
				System.TimeSpan timeLeft = GameState.Instance.unbiasedTimerEndTimestamp - UnbiasedTime.Instance.Now ().AddMinutes (-1);
				if (timeLeft.TotalSeconds > 60) {
					// totally off
					FreeGiftButtonImage.GetComponent<Image>().color = GameState.buttonPinkMediumColor;
				} else {
					// make sure we got the right set of controls
					if (!FreeGiftReadyText.activeSelf) {
						Init (false);
					}
					FreeGiftButtonImage.GetComponent<Image>().color = blinkOn ? GameState.buttonPinkMediumColor : Color.white;
					FreeGiftHighlight.SetActive (!blinkOn);
				}
			}
			if (WinPrizeButton.activeSelf) {
				// Blinks only at 100 coins or more, matching the condition Init uses for the ready
				// state.
				if (GameState.Instance.totalCoins >= 100) {
					WinPrizeButtonImage.GetComponent<Image>().color = blinkOn ? GameState.buttonPinkDarkColor : Color.white;
					WinPrizeHighlight.SetActive (!blinkOn);
				} else {
					WinPrizeButtonImage.GetComponent<Image>().color = GameState.buttonPinkDarkColor;
				}
			}
		}
		// blink new best stuff
		if (GameState.Instance.gameOverOn && newBestOn) {
			// Uses absolute time rather than blinkStart. The points text scale swings between 0.95
			// and 1.05 along a sine at 10 radians per second.
			bool blinkOn2 = Mathf.FloorToInt((Time.time) * 1.5f) % 2 == 0;
			newBestShareReplay.GetComponent<Image>().color = blinkOn2 ? Color.white : GameState.buttonPinkDarkColor;
			float scaleAmount = 1f + Mathf.Sin(Time.time * 10f) * 0.05f;
			newBestpointsText.transform.localScale = new Vector2(scaleAmount, scaleAmount);
			
			// Every 0.05 s it activates the first inactive ball at a random x within
			// ±screenSize.x/2.2 and y between screenSize.y/1.7 and /1.3, with random tilt, speed,
			// spin and scale. The timer resets even when every ball is already active.
			if (Time.time > lastBallTime + 0.05f) {
				for (int i = 0; i < uiballsCount; i++) {
					if (!uiballs[i].activeSelf) {
						uiballs[i].GetComponent<RectTransform>().localPosition = new Vector2 (Random.Range(-screenSize.x / 2.2f, screenSize.x/2.2f), Random.Range(screenSize.y/1.7f, screenSize.y/1.3f));
						uiballs[i].GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, 0f, Random.Range(-50f, 50f));
						uiballs[i].GetComponent<UIBallScript>().speed = Random.Range(10f, 20f);
						uiballs[i].GetComponent<UIBallScript>().rotationSpeed = Random.Range(-500f, 500f);
						float scaleRand = Random.Range(0.6f, 1.1f);
						uiballs[i].GetComponent<UIBallScript>().transform.localScale = new Vector2(scaleRand, scaleRand);
						uiballs[i].SetActive(true);
						break;
					}
				}
				lastBallTime=Time.time;
			}
			
		}
	}
}
