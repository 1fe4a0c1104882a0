/*
 * Drives the player in the shooting modes: it reads mouse or touch drags into an aim vector, draws
 * a dotted guide arc, fires pooled balls, and animates the player's throw and jump. `Update` gates
 * input on the many overlay flags in `GameState`, ticks the time-trial countdown shown on the
 * basket, and ends the game once the last shot is settled. `Init` resets a round: it places a
 * fresh basket at a random spot, picks a random four-letter word, and may place a diamond pickup
 * on a computed throw arc. `SimulatePath` and `PlaceCoin` both step the same ballistic model,
 * using `Physics2D.gravity`, through the shared `positions` buffer. The letter coroutines animate
 * the word row when letters are collected and on game over, and award diamonds once all four
 * letters are unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;

public class PlayerScript : MonoBehaviour
{
	/// <summary>
	/// Local positions of the held ball under the player: `ballPos1` for the idle pose (state 0)
	/// and `ballPos2` for the wind-up pose (state 1).
	/// </summary>
	static Vector2 ballPos1 = new Vector2(1f, -1.2f);
	static Vector2 ballPos2 = new Vector2(0.7f, -0.63f);
	/// <summary>
	/// World positions of the player standing and at the top of a jump, one unit higher;
	/// `JumpCoroutine` tweens between them.
	/// </summary>
	static Vector2 playerPos = new Vector2(-5.2f, -8.1f);
	static Vector2 playerJumpPos = new Vector2(-5.2f, -7.1f);
	public Transform shootStart;
	public GameObject BallButton, CharacterButton, AlbumButton;
	/// <summary>
	/// Anchored y of the ball button, read once in `Awake`; the character and album buttons start
	/// at this height and slide 100 and 200 units above it.
	/// </summary>
	float ballPosY;
	/// <summary>
	/// True while the character and album buttons are shown above the ball button, so the next
	/// ball-button press opens the shop instead of unfolding them.
	/// </summary>
	bool ballUnfolded = false;
	public GameObject basket, basketPole; 
	public GameObject coin;
	public GameObject bouncesText, pointsMainText, pointsMainTextBg, pointsText;
	//
	public GameObject wordGroup;
	/// <summary>
	/// The four UI letter images of the collectible word; every loop in this file indexes them and
	/// `letterUnlocked` with 0 to 3.
	/// </summary>
	public GameObject[] wordLetters;
	/// <summary>
	/// Coloured letter sprites, shown for unlocked letters, and grey ones for locked letters, both
	/// indexed like `wordLetters`.
	/// </summary>
	public Sprite[] wordSprites;
	public Sprite[] wordSpritesBW;
	public bool[] letterUnlocked;
	public bool wordUnlocked;
	/// <summary>
	/// Set to 3 or 4 in `Init`; nothing else in this file reads it.
	/// </summary>
	public int nextLetterScore;
	//
	public bool aiming;
	/// <summary>
	/// `aimDirection` is the launch vector while dragging, and it is also the force `Shoot`
	/// applies. `aimDirectionLast` is the base vector added to the drag; it is reset to (0.2, 1)
	/// after each release.
	/// </summary>
	public Vector2 aimDirection, aimDirectionLast;
	//
	public int difficulty;
	/// <summary>
	/// Per-round counters, all reset in `Init`; only `shotsFired` changes in this file.
	/// </summary>
	public int shotsFired = 0, shotsHit = 0;
	public float accuracy;
	public int cleanShots = 0;
	public int feverStarted = 0, feverShotsTotal = 0, feverShotsLongestCurrent = 0, feverShotsLongest = 0;
	//
	Vector2[] positions;
	/// <summary>
	/// Parent object for the 50 pooled guide-dot sprites; `guidePoints` has the same length as
	/// `positions`, so any path index can map straight to a dot.
	/// </summary>
	GameObject guidePointsContainer;
	GameObject[] guidePoints;
	/// <summary>
	/// Seconds the current press has been held; reset on press and counted up in `Update` while
	/// aiming.
	/// </summary>
	float timeDown = 0;
	/// <summary>
	/// World point where the current drag began; the aim is measured from here.
	/// </summary>
	Vector2 touchStart;
	/// <summary>
	/// Set to true by code outside this method to block one frame of shooting. `Update` folds it
	/// into its local flag and clears it at the end of every frame.
	/// </summary>
	public bool ignoreInput;
	//
	public float gameTimer;
	/// <summary>
	/// `levelStarted` turns true on the first real shot. `levelEnded` turns true once `EndGame` is
	/// called. `isLastShot` marks an aim begun after the timer reached zero.
	/// </summary>
	public bool levelStarted, levelEnded, isLastShot;
	/// <summary>
	/// The ball from the most recent shot; when a newer one is fired while this one is unscored, it
	/// moves to the UndecidedBall layer.
	/// </summary>
	public GameObject lastBallObject;
	public Color feverColor = new Color();
	//
	int lastBallIndex = 0;
	//
	public GameObject ingameBall;
	/// <summary>
	/// Player body sprites for throw states 0, 1 and 2, picked by `SetThrowAnimState`.
	/// </summary>
	public Sprite[] sprites;
	//
	public IEnumerator playerJumpCoroutine;
	/// <summary>
	/// The running jump enumerator is kept so a new throw or press can stop it before it finishes;
	/// `playerJumping` is true while it runs.
	/// </summary>
	public bool playerJumping;

	#region methods
	/// <summary>
	/// Moves the player up for 0.3 s with an ease-out, then back down for 0.3 s with an ease-in,
	/// using scaled `Time.time`. It then snaps to `playerPos` and restores the idle pose with the
	/// ball in hand.
	/// </summary>
	public IEnumerator JumpCoroutine() {
		float jumpDuration = 0.3f;

		playerJumping = true;
		float startTime = Time.time;
		while (Time.time - startTime < jumpDuration)
		{
			transform.position = Vector2.Lerp (playerPos, playerJumpPos, GameState.QuadEaseOut(Time.time - startTime, 0, 1, jumpDuration));
			yield return null;
		}

		startTime = Time.time;
		while (Time.time - startTime < jumpDuration)
		{
			transform.position = Vector2.Lerp (playerJumpPos, playerPos, GameState.QuadEaseIn(Time.time - startTime, 0, 1, jumpDuration));
			yield return null;
		}
		// The timed loops can stop a frame short of the target, so the exact rest position is set
		// after them.
		transform.position = playerPos;
		SetThrowAnimState (0);
		playerJumping = false;
	}

	/// <summary>
	/// Switches the player sprite and held ball among three poses: 0 is idle with the ball at
	/// `ballPos1`, 1 is wind-up with the ball at `ballPos2`, and 2 is the release, which hides the
	/// ball and restarts the jump. Any other value does nothing.
	/// </summary>
	public void SetThrowAnimState(int _state)
	{
		if (_state == 0) {
			ingameBall.SetActive (true);
			ingameBall.transform.localPosition = ballPos1;
			gameObject.GetComponent <SpriteRenderer>().sprite = sprites [0];
		} else if (_state == 1) {
			ingameBall.SetActive (true);
			ingameBall.transform.localPosition = ballPos2;
			gameObject.GetComponent <SpriteRenderer>().sprite = sprites [1];
		} else if (_state == 2) {
			ingameBall.SetActive (false);
			gameObject.GetComponent <SpriteRenderer>().sprite = sprites [2];
			// Stopping a jump still in progress keeps two jump coroutines from writing the
			// position at once. The flag is cleared here because a stopped coroutine never reaches
			// its own reset.
			if (playerJumpCoroutine != null) {
				StopCoroutine (playerJumpCoroutine);
				playerJumping = false;
			}
			playerJumpCoroutine = JumpCoroutine ();
			StartCoroutine (playerJumpCoroutine);
		}
	}

	/// <summary>
	/// One-time setup of buffers, the guide-dot container and the ball-button height, followed by
	/// the first round's `Init`.
	/// </summary>
	void Awake () {
		//
		positions = new Vector2[50];
		guidePoints = new GameObject[50];
		guidePointsContainer = new GameObject ("GuidePointsContainer");
		//
		ballPosY = BallButton.GetComponent<RectTransform> ().anchoredPosition.y;
		//
		wordSprites = Resources.LoadAll<Sprite> (GameState.spritesPath + "king-letters");
		// These loads are replaced in `Init`, which reloads the sprites for whichever word it
		// picks.
		wordSpritesBW = Resources.LoadAll<Sprite> (GameState.spritesPath + "king-letters-bw");
		// Four slots, one per word letter; `Init` clears them each round.
		letterUnlocked = new bool[4];
		//
		Init ();
	}

	/// <summary>
	/// Resets every piece of round state, so it can be called again to start a new round on the
	/// same objects. Guide dots, the basket and the coin are created only the first time and reused
	/// after that.
	/// </summary>
	public void Init () {
		// Returning the player to `playerPos` and the ball to the hand undoes any jump or throw
		// pose left from the previous round.
		transform.position = playerPos;
		ingameBall.SetActive (true);
		ingameBall.transform.localPosition = ballPos1;
		aiming = false;
		timeDown = 0;
		//
		shotsFired = 0;
		shotsHit = 0;
		accuracy = 0;
		cleanShots = 0;
		feverStarted = 0;
		feverShotsTotal = 0;
		feverShotsLongest = 0;
		feverShotsLongestCurrent = 0;
		//
		difficulty = 0;
		gameTimer = 60;
		levelStarted = false;
		//
		for (int i = 0; i < 50; i++) {
			// The dots are created only when their slot is empty, so a later `Init` just hides the
			// existing 50.
			if (guidePoints [i] == null) {
				guidePoints [i] = Instantiate (Resources.Load (GameState.prefabsPath + "GuidePoint"), Vector2.zero, Quaternion.identity) as GameObject;
				guidePoints [i].transform.parent = guidePointsContainer.transform;
			}
			guidePoints [i].SetActive (false);
		}
		//
		touchStart = Vector2.zero;
		aimDirection = Vector2.zero;
		aimDirectionLast = new Vector2 (0.2f, 1f);
		//
		Vector2 center = new Vector2 (UnityEngine.Random.Range (2.5f, 4f), UnityEngine.Random.Range (-1f, 3f));

		// A new basket is instantiated only when none is assigned. The centre above is random,
		// with x from 2.5 to 4 and y from -1 to 3, so the hoop moves each round.
		if (basket == null) {
			basket = Instantiate (Resources.Load (GameState.prefabsPath + "Basket"), Vector3.zero, Quaternion.identity) as GameObject;
		}
		//
		basket.transform.position = center;
		// The hinge's world anchor is set to the new centre plus its local anchor, so the hoop
		// hangs from where it was just placed. The two springs are pinned 3 units above and 3
		// units below that centre.
		basket.GetComponent<HingeJoint2D> ().connectedAnchor = center + basket.GetComponent<HingeJoint2D> ().anchor;
		basket.GetComponent<BasketScript>().spring1.connectedAnchor = center + new Vector2(0, 3);
		basket.GetComponent<BasketScript>().spring2.connectedAnchor = center + new Vector2(0, -3);
		basket.GetComponent<BasketScript>().Init ();
		basket.GetComponent<BasketScript>().UpdateShadow ();
		basket.SetActive (true);
		basket.SetActive (true); // !!!!!! set twice because of the problem with startEffector at first frame !!!
		//
		int timerInt = Mathf.CeilToInt (gameTimer);
		int digit1 = Mathf.FloorToInt (timerInt / 10f);
		int digit2 = timerInt - digit1 * 10;
		basket.GetComponent<BasketScript>().timerTextDigit1.GetComponent<Text> ().text = digit1.ToString();
		basket.GetComponent<BasketScript>().timerTextDigit2.GetComponent<Text> ().text = digit2.ToString();
		basket.GetComponent<BasketScript>().timerTextDigit1.GetComponent<Text> ().color = GameState.basketTimerColor;
		basket.GetComponent<BasketScript>().timerTextDigit2.GetComponent<Text> ().color = GameState.basketTimerColor;
		//
		basketPole.transform.position = center + new Vector2 (2.65f, -11.2f);
		//
		GameState.Instance.IngameBallImage.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> (GameState.spritesPath + "ball" + GameState.currentBallId.ToString ("D2"));
		//
		pointsMainText.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (pointsMainText.GetComponent<RectTransform> ().anchoredPosition.x, 0);
		pointsMainText.GetComponent<Text> ().fontSize = 100;
		pointsMainText.GetComponent<Text> ().text = string.Empty;
		pointsText.GetComponent<Text> ().text = string.Empty;
		//
		Physics2D.gravity = new Vector2 (0, Physics2D.gravity.y);
		lastBallObject = null;
		levelEnded = false;
		isLastShot = false;
		ignoreInput = false;
		ballUnfolded = false;
		BallButton.GetComponent<Image>().color = Color.white;
		// The ball button stays hidden while the first-win prize flag is set; otherwise it is
		// shown in white.
		if (GameState.Instance.firstWinPrize)
			BallButton.SetActive (false);
		else
			BallButton.SetActive (true);
		CharacterButton.SetActive (false);
		CharacterButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (CharacterButton.GetComponent<RectTransform> ().anchoredPosition.x, ballPosY);
		AlbumButton.SetActive (false);
		AlbumButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (AlbumButton.GetComponent<RectTransform> ().anchoredPosition.x, ballPosY);
		//
		string word = "king";
		// Picks "king" or "ball" with equal chance; the two sprite sheets loaded next must each
		// hold at least four sprites in letter order.
		if (UnityEngine.Random.value > 0.5f)
			word = "ball";
		wordSprites = Resources.LoadAll<Sprite> (GameState.spritesPath + word + "-letters");
		wordSpritesBW = Resources.LoadAll<Sprite> (GameState.spritesPath + word + "-letters-bw");
		wordUnlocked = false;
		for (int i = 0; i < 4; i++) {
			wordLetters [i].GetComponent<Image> ().sprite = wordSpritesBW [i];
			letterUnlocked [i] = false;
		}
		// Parks the word row at y 640 and hides it until a letter is picked up or the game-over
		// screen shows it.
		wordGroup.transform.localPosition = new Vector2 (0, 640);
		wordGroup.SetActive (false);
		//
		if (coin == null) {
			// The pickup object is created once and then reused every round, even when it stays
			// hidden.
			coin = Instantiate (Resources.Load (GameState.prefabsPath + "Letter"), Vector3.zero, Quaternion.identity) as GameObject;
		}
		// A diamond pickup appears only when at least 12 seconds have passed since the last
		// diamond pickup, more than one game has been played, and a coin flip succeeds.
		if (UnityEngine.Time.time - GameState.Instance.lastDiamondPickupTime >= 12 && GameState.Instance.totalGamesPlayed > 1 && UnityEngine.Random.value > 0.5f) {
			int letter = -2;
			// With the piggy bank unlocked, 30% of placed pickups use -3 and the red sprite
			// instead of -2.
			if (GameState.Instance.piggyBankUnlocked && UnityEngine.Random.value > 0.7f)
				letter = -3;
			coin.GetComponent<LetterScript>().letter = letter;
			coin.GetComponent <SpriteRenderer> ().sprite = Resources.Load<Sprite> (GameState.spritesPath + "diamond-letter" + (letter == -2 ? string.Empty : "-red"));
			StartCoroutine (PlaceCoinDelayed (basket));
		} else {
			coin.SetActive (false);
		}
		//
		nextLetterScore = UnityEngine.Random.Range (3, 5);
		//
		GameState.Instance.screenshotReady = false;
		// Clears both screenshot-ready flags in `GameState`.
		GameState.Instance.slowmoScreenshotReady = false;
	}

	/// <summary>
	/// Shows the word row at y 110 for the game-over screen. With `_animate`, it hides the letters,
	/// waits `_delay` seconds, then pops each letter in 0.1 s after the one before. Letters
	/// unlocked this round get an extra pop and turn coloured. Without `_animate`, the letters keep
	/// their current sprites and scale.
	/// </summary>
	public IEnumerator ShowGameOverWord (float _delay, bool _animate) {
		wordGroup.transform.localPosition = new Vector2 (0, 110);
		wordGroup.SetActive (true);
		if (_animate) {
			for (int i = 0; i < 4; i++) {
				wordLetters [i].transform.localScale = Vector2.zero;
			}
		}
		//
		yield return new WaitForSeconds (_delay);
		//
		if (_animate) {
			float step = 0.1f;
			for (int i = 0; i < 4; i++) {
				wordLetters [i].transform.localScale = Vector2.zero;
				wordLetters [i].GetComponent<Image> ().sprite = wordSpritesBW [i];
				// Passing `i` for an unlocked letter and -1 for a locked one makes the id match in
				// `PopLetterIn` only for unlocked letters. Those are the only ones that switch to
				// the coloured sprite.
				StartCoroutine (PopLetterIn (step * i, i, letterUnlocked [i] ? i : -1));
			}
		} else {
			wordGroup.transform.localPosition = new Vector2 (0, 110);
		}
		yield return null;
	}

	/// <summary>
	/// Scales one letter from 0 to 7 over 0.15 s. If it is the new letter, it then grows to 9.5,
	/// switches to its coloured sprite with a sound, and shrinks back to 7. It uses unscaled time,
	/// so it runs at full speed under slow motion.
	/// </summary>
	IEnumerator PopLetterIn (float _delay, int _letterId, int _newLetter) {
		yield return new WaitForSeconds (_delay);
		//
		int letter = _letterId;
		Vector2 startScale = new Vector2 (7f, 7f);
		Vector2 _finalScale = new Vector2 (9.5f, 9.5f);
		float timeStarted = Time.unscaledTime;
		float duration = 0.15f;
		while (Time.unscaledTime - timeStarted <= duration) {
			float t = GameState.QuadEaseOut (Time.unscaledTime - timeStarted, 0, 1, duration);
			wordLetters [letter].transform.localScale = Vector2.Lerp (Vector2.zero, startScale, t);
			yield return null;
		}
		// Each timed loop ends on the exact scale, because the last frame can stop short of t = 1.
		wordLetters [letter].transform.localScale = startScale;
		//
		if (_letterId == _newLetter) {
			timeStarted = Time.unscaledTime;
			duration = 0.15f;
			while (Time.unscaledTime - timeStarted <= duration) {
				float t = GameState.QuadEaseOut (Time.unscaledTime - timeStarted, 0, 1, duration);
				wordLetters [letter].transform.localScale = Vector2.Lerp (startScale, _finalScale, t);
				yield return null;
			}
			wordLetters [letter].transform.localScale = _finalScale;
			wordLetters [letter].GetComponent<Image> ().sprite = wordSprites [letter];
			//
			GameState.Instance.PlayClipAtPoint (Resources.Load (GameState.sfxPath + "diamond-03") as AudioClip, this.transform.position, 1, 1f);
			//
			timeStarted = Time.unscaledTime;
			while (Time.unscaledTime - timeStarted <= duration) {
				float t = GameState.QuadEaseOut (Time.unscaledTime - timeStarted, 0, 1, duration);
				wordLetters [letter].transform.localScale = Vector2.Lerp (_finalScale, startScale, t);
				yield return null;
			}
			wordLetters [letter].transform.localScale = startScale;
		}
	}

	/// <summary>
	/// Marks letter `_letter` (0 to 3) as unlocked and sets `wordUnlocked` once all four are set.
	/// It then starts a slide-down animation for every letter, each 0.075 s after the previous, so
	/// the whole row moves while only the picked letter pops.
	/// </summary>
	public void LetterPickedUp (int _letter) {
		wordGroup.SetActive (true);
		letterUnlocked [_letter] = true;
		bool allUnlocked = true;
		for (int i = 0; i < 4; i++) {
			if (!letterUnlocked [i]) {
				allUnlocked = false;
				break;
			}
		}
		if (allUnlocked)
			wordUnlocked = true;
		float step = 0.075f;
		for (int i = 0; i < 4; i++) {
			StartCoroutine (SlideLetterIn (step * i, i, _letter));
		}
	}

	/// <summary>
	/// One letter's pickup sequence: it slides down to y -300, pops (only the new letter), bobs for
	/// 0.8 s, and slides back to y 0. When the word is complete, each letter also flips into a
	/// diamond, and the last letter adds the diamond reward.
	/// </summary>
	IEnumerator SlideLetterIn (float _delay, int _letterId, int _newLetter) {
		Vector2 startScale = new Vector2 (7f, 7f);
		Vector2 _finalScale = new Vector2 (9.5f, 9.5f);
		wordLetters [_letterId].transform.localScale = startScale;
		// slide
		yield return StartCoroutine (SlideToPos (wordLetters [_letterId], _delay, new Vector2 (wordLetters [_letterId].transform.localPosition.x, -300), false, 0));
		// pop
		if (_letterId == _newLetter) {
			int letter = _newLetter;
			float timeStarted = Time.unscaledTime;
			float duration = 0.15f;
			while (Time.unscaledTime - timeStarted <= duration) {
				float t = GameState.QuadEaseOut (Time.unscaledTime - timeStarted, 0, 1, duration);
				wordLetters [letter].transform.localScale = Vector2.Lerp (startScale, _finalScale, t);
				yield return null;
			}
			wordLetters [letter].transform.localScale = _finalScale;
			wordLetters [letter].GetComponent<Image> ().sprite = wordSprites [letter];

			timeStarted = Time.unscaledTime;
			while (Time.unscaledTime - timeStarted <= duration) {
				float t = GameState.QuadEaseOut (Time.unscaledTime - timeStarted, 0, 1, duration);
				wordLetters [letter].transform.localScale = Vector2.Lerp (_finalScale, startScale, t);
				yield return null;
			}
			wordLetters [letter].transform.localScale = startScale;
		}
		// The other letters wait 0.3 s, the length of the two 0.15 s pop halves, so every letter
		// reaches the bob phase the same delay after its own slide.
		if (_letterId != _newLetter) {
			float timeStarted = Time.unscaledTime;
			float duration = 0.3f;
			while (Time.unscaledTime - timeStarted <= duration)
				yield return null;
		}
		//
		//
		//
		if (wordUnlocked) {
			// Each of the four letter coroutines runs this block, so the diamond counter is shown
			// and the pause label is cleared while the word turns into diamonds.
			GameState.Instance.DiamondWrapper.GetComponent<RectTransform>().localScale = new Vector2 (1, 1);
			GameState.Instance.DiamondWrapper.SetActive (true);
			GameState.Instance.DiamondText.GetComponent<Text> ().text = GameState.Instance.totalCoins.ToString ();
			GameState.Instance.pauseButtonText.GetComponent<Text> ().text = string.Empty;
			float timeStarted = Time.unscaledTime;
			float duration = 0.15f;
			while (Time.unscaledTime - timeStarted <= duration)
				yield return null;
			GameState.Instance.PlayClipAtPoint (Resources.Load (GameState.sfxPath + "diamond-03") as AudioClip, this.transform.position, 1, 1f);
			//
			timeStarted = Time.unscaledTime;
			// The letter is squeezed to zero width, swapped to the diamond sprite, and then
			// widened to half its width, which looks like a card flip.
			while (Time.unscaledTime - timeStarted <= duration) {
				float t = GameState.QuadEaseOut (Time.unscaledTime - timeStarted, 0, 1, duration);
				wordLetters [_letterId].transform.localScale = Vector2.Lerp (startScale, new Vector2(0, startScale.y), t);
				yield return null;
			}
			wordLetters [_letterId].transform.localScale = new Vector2 (0, startScale.y);
			wordLetters [_letterId].GetComponent<Image> ().sprite = Resources.Load<Sprite> (GameState.spritesPath + "diamond-letter");
			//
			timeStarted = Time.unscaledTime;
			while (Time.unscaledTime - timeStarted <= duration) {
				float t = GameState.QuadEaseOut (Time.unscaledTime - timeStarted, 0, 1, duration);
				wordLetters [_letterId].transform.localScale = Vector2.Lerp (new Vector2(0, startScale.y), new Vector2(startScale.x * 0.5f, startScale.y), t);
				yield return null;
			}
			wordLetters [_letterId].transform.localScale = new Vector2 (startScale.x * 0.5f, startScale.y);
			//
			if (_letterId == 3) {
				// Only letter 3 adds the reward of 4 coins, so it is paid once even though four
				// coroutines reach this point. Because of the stagger, letter 3 starts 0.225 s
				// after letter 0.
				GameState.Instance.totalCoins += 4;
				GameState.Instance.DiamondText.GetComponent<Text>().text = GameState.Instance.totalCoins.ToString();
				GameState.Instance.PlayClipAtPoint (Resources.Load (GameState.sfxPath + "diamond-04") as AudioClip, this.transform.position, 1, 0.7f);
			}
		}
		//
		float waitTimeStarted = Time.unscaledTime;
		float waitDuration = 0.8f;
		// Bobs the letter around y -300 with a sine wave of amplitude 10 for 0.8 s.
		while (Time.unscaledTime - waitTimeStarted <= waitDuration) {
			wordLetters [_letterId].transform.localPosition = new Vector2 (wordLetters [_letterId].transform.localPosition.x, -300 + Mathf.Sin ((Time.unscaledTime - waitTimeStarted) * 10) * 10f);
			yield return null;
		}
		// Letter 3 finishes last, so it hides the diamond counter, restores the pause label, and
		// hides the pause button if the round has already ended.
		if (wordUnlocked) {
			if (_letterId == 3) {
				GameState.Instance.DiamondWrapper.SetActive (false);
				GameState.Instance.pauseButtonText.GetComponent<Text> ().text = "II";
				if (levelEnded) {
					GameState.Instance.pauseButton.SetActive (false);
				}
			}
		}
		yield return StartCoroutine (SlideToPos (wordLetters [_letterId], 0.1f, new Vector2 (wordLetters [_letterId].transform.localPosition.x, 0), false, 0));
	}

	/// <summary>
	/// The first press unfolds the character and album buttons above the ball button, and a second
	/// press opens the shop. If the album button is hidden, because it was reset or folded by a
	/// shot, the next press unfolds again.
	/// </summary>
	public void BallButtonPressed () {
		if (!AlbumButton.activeSelf) {
			ballUnfolded = false;
		}
		if (ballUnfolded) {
			GameState.Instance.ShopShow ();
		} else {
			ballUnfolded = true;
			CharacterButton.SetActive (true);
			CharacterButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (CharacterButton.GetComponent<RectTransform> ().anchoredPosition.x, ballPosY);
			// The character button slides from the ball button's height to 100 units above it, and
			// the album button to 200 above it, both over 0.3 s.
			StartCoroutine (SlideToPosAnchored (CharacterButton, 0, new Vector2 (CharacterButton.GetComponent<RectTransform> ().anchoredPosition.x, ballPosY + 100f), false, 0));
			AlbumButton.SetActive (true);
			AlbumButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (AlbumButton.GetComponent<RectTransform> ().anchoredPosition.x, ballPosY);
			StartCoroutine (SlideToPosAnchored (AlbumButton, 0f, new Vector2 (AlbumButton.GetComponent<RectTransform> ().anchoredPosition.x, ballPosY + 200), false, 0));
		}
	}

	/// <summary>
	/// Waits `_delay` seconds, then eases `localPosition` to `_finalPos` over 0.3 s of scaled time.
	/// It can play a slide sound once, when the ease passes 0.9, and snaps to the target at the
	/// end.
	/// </summary>
	IEnumerator SlideToPos (GameObject _object, float _delay, Vector2 _finalPos, bool _playSound, int _order) {
		yield return new WaitForSeconds (_delay);
		Vector2 startPos = _object.transform.localPosition;
		float timeStarted = Time.time;
		float duration = 0.3f;
		bool soundPlayed = false;
		while (Time.time - timeStarted <= duration) {
			float t = GameState.QuadEaseOut (Time.time - timeStarted, 0, 1, duration);
			_object.transform.localPosition = Vector2.Lerp (startPos, _finalPos, t);
			//
			if (_playSound && !soundPlayed && t > 0.9f) {
				// The `_order` term is multiplied by zero, so this argument is always 1.
				GameState.Instance.PlayClipAtPoint (Resources.Load (GameState.sfxPath + "button-slide-04") as AudioClip, this.transform.position, 1 + _order * 0f, 0.8f);
				soundPlayed = true;
			}
			yield return null;
		}
		_object.transform.localPosition = _finalPos;
	}

	/// <summary>
	/// Same ease as `SlideToPos`, but it moves the `RectTransform`'s `anchoredPosition`, for UI
	/// buttons laid out by anchors.
	/// </summary>
	IEnumerator SlideToPosAnchored (GameObject _object, float _delay, Vector2 _finalPos, bool _playSound, int _order) {
		yield return new WaitForSeconds (_delay);
		Vector2 startPos = _object.GetComponent <RectTransform>().anchoredPosition;
		float timeStarted = Time.time;
		float duration = 0.3f;
		bool soundPlayed = false;
		while (Time.time - timeStarted <= duration) {
			float t = GameState.QuadEaseOut (Time.time - timeStarted, 0, 1, duration);
			_object.GetComponent <RectTransform>().anchoredPosition = Vector2.Lerp (startPos, _finalPos, t);
			//
			if (_playSound && !soundPlayed && t > 0.9f) {
				GameState.Instance.PlayClipAtPoint (Resources.Load (GameState.sfxPath + "button-slide-04") as AudioClip, this.GetComponent <RectTransform>().anchoredPosition, 1 + _order * 0f, 0.8f);
				soundPlayed = true;
			}
			yield return null;
		}
		_object.GetComponent <RectTransform>().anchoredPosition = _finalPos;
	}

	/// <summary>
	/// Hides the pickup, waits 0.03 s of scaled time, and then calls `PlaceCoin`, so the placement
	/// reads the basket's child transforms after that delay rather than in the same frame as
	/// `Init`.
	/// </summary>
	public IEnumerator PlaceCoinDelayed (GameObject _basket) {
		coin.SetActive(false);
		yield return new WaitForSeconds (0.03f);
		PlaceCoin (_basket);
	}

	/// <summary>
	/// Puts the pickup on a random point of the rising part of a throw arc. The arc is aimed so
	/// that, under current gravity, it peaks at the basket's `ballPos` and then drops to the
	/// basket's x.
	/// </summary>
	public void PlaceCoin(GameObject _basket) {
		//
		Vector2 finalPos = _basket.GetComponent<BasketScript> ().ballPos.transform.position;
		// `throwPoint` is the rise from the shot origin to the arc's peak, `ballPos`.
		// `highestPoint` is the drop from that peak to `basketPos`.
		Vector2 basketPos = _basket.GetComponent<BasketScript> ().basketPos.transform.position;
		//
		Vector2 throwPoint = finalPos - new Vector2 (shootStart.position.x, shootStart.position.y);
		Vector2 highestPoint = finalPos - basketPos;
		//
		float vy0 = Mathf.Sqrt (2f * Mathf.Abs (Physics2D.gravity.y) * throwPoint.y);
		// `t1` is the time to reach the peak. `t2` is the free-fall time from the peak down to the
		// basket's height. Their sum is the total flight time.
		float t1 = vy0 / Mathf.Abs (Physics2D.gravity.y);
		float t2 = Mathf.Sqrt (2f * Mathf.Abs (highestPoint.y) / Mathf.Abs (Physics2D.gravity.y));
		float t = t1 + t2;

		// Horizontal gravity (wind) moves the ball by ½·gx·t² over the flight. Subtracting that
		// from the gap to the basket's x gives the launch x-speed that still lands there.
		float finalShootLinearVelo = 0.5f * Physics2D.gravity.x * t * t;
		float vx0 = ((basketPos.x + 0 - shootStart.position.x - finalShootLinearVelo) / t);
		Vector2 aimDir = new Vector2 (vx0, vy0);
		//
		positions [0] = new Vector3 (shootStart.position.x, shootStart.position.y);
		//
		float stepDeltaTime;
		// A local that shadows the field, so stepping this arc does not change the player's live
		// aim.
		Vector2 aimDirection = aimDir;
		int shootPathPositionId = 0;
		int shootPathPositionsCount = 50;
		// Each step lasts 0.9/|v| seconds, so consecutive points are about 0.9 world units apart
		// whatever the speed.
		float timeDelta = 0.9f;
		for (int i = 1; i < shootPathPositionsCount; i++) {
			shootPathPositionId = i;
			if (aimDirection.sqrMagnitude != 0) {
				stepDeltaTime = timeDelta / aimDirection.magnitude;
			} else {
				stepDeltaTime = 0f;
			}
			aimDirection = new Vector2 (aimDirection.x + Physics2D.gravity.x * stepDeltaTime, aimDirection.y + Physics2D.gravity.y * stepDeltaTime);
			// Writes into the shared `positions` buffer, which `SimulatePath` overwrites on its
			// next call.
			positions [i] = positions [i - 1] + aimDirection * stepDeltaTime;
			// Stops at the first point after the apex. `shootPathPositionId` then indexes that
			// first descending point.
			if (aimDirection.y < 0) {
				break;
			}
		}
		//
		int minPosId = UnityEngine.Random.Range (Mathf.Min (7, shootPathPositionId), shootPathPositionId);
		// The random index runs from min(7, last) up to, but not including, the last index, so the
		// pickup sits on the rising arc and never at the first descending point. If the apex comes
		// before step 7, both bounds equal the last index and that point is used.
		coin.transform.position = positions [minPosId];
		coin.SetActive (true);
	}

	void Update () {
		// Runs only in the four shooting modes, and not while paused.
		if (GameState.currentGameState != gameState.TimeTrialGame && GameState.currentGameState != gameState.ChallengeGame && GameState.currentGameState != gameState.TrickshotGame && GameState.currentGameState != gameState.PracticeGame)
			return;
		if (GameState.Instance.pauseOn)
			return;

		// Any open overlay, a shoot block, or ball-follow mode sets `ignoreInput`, which blocks
		// new shots for this frame only; the field is cleared at the end of every frame.
		if (GameState.Instance.gameOverOn || GameState.Instance.gameIntroOn || GameState.Instance.freeGiftOn || GameState.Instance.shopOn || GameState.Instance.charactersOn || GameState.Instance.winPrizeOn || GameState.Instance.albumOn || GameState.Instance.settingsOn)
			ignoreInput = true;
		if (GameState.Instance.ignoreShoot || GameState.Instance.ignoreShootWind)
			ignoreInput = true;
		if (GameState.Instance.followBall)
			ignoreInput = true;
		//
		if (!levelStarted && !GameState.Instance.firstWinPrize && BallButton.activeSelf && GameState.Instance.firstShop) {
			// `floor(Time.time·1.5) mod 2` flips about every 0.67 s, alternating the button
			// between white and dark pink to draw attention to the shop before the first shot.
			bool isOn = Mathf.FloorToInt (Time.time * 1.5f) % 2 == 0;
			BallButton.GetComponent<Image> ().color = isOn ? Color.white : GameState.buttonPinkDarkColor;
		} else {
			BallButton.GetComponent<Image> ().color = Color.white;
		}
		// When a new environment is unlocked, the album button blinks if the buttons are unfolded;
		// otherwise the ball button blinks to prompt unfolding.
		if (!levelStarted && !GameState.Instance.firstWinPrize && BallButton.activeSelf && GameState.Instance.newEnvUnlocked) {
			if (ballUnfolded) {
				// album blinks
				bool isOn = Mathf.FloorToInt (Time.time * 1.5f) % 2 == 0;
				AlbumButton.GetComponent<Image> ().color = isOn ? Color.white : GameState.buttonPinkDarkColor;
				BallButton.GetComponent<Image> ().color = Color.white;
			} else {
				// ball blinks
				bool isOn = Mathf.FloorToInt (Time.time * 1.5f) % 2 == 0;
				BallButton.GetComponent<Image> ().color = isOn ? Color.white : GameState.buttonPinkDarkColor;
			}
		} else {
			AlbumButton.GetComponent<Image> ().color = Color.white;
		}
		//
		bool _ignoreInput = false;
		//
		if (levelStarted) {
			// While the round runs, the score sits at y 6 in size 100; after the round ends, and
			// before the first shot, it is shown larger at y 9 in size 130.
			if (!levelEnded) {
				pointsMainText.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (pointsMainText.GetComponent<RectTransform> ().anchoredPosition.x, 6);
				pointsMainText.GetComponent<Text> ().fontSize = 100;
				pointsMainText.GetComponent<Text> ().text = GameState.Instance.currentPoints.ToString ();
				pointsMainTextBg.GetComponent<Text> ().text = GameState.Instance.currentPoints.ToString ();
				// Single-digit scores 0 to 9 get background scale 1.6; other scores from -9 to 99
				// get 1.4; everything else gets 1. For example, 5 gives 1.6, -5 gives 1.4, 42
				// gives 1.4, and 150 gives 1.
				float textScale = GameState.Instance.currentPoints >= 0 && GameState.Instance.currentPoints < 10 ? 1.6f : (GameState.Instance.currentPoints >= -9 && GameState.Instance.currentPoints < 100 ? 1.4f : 1f);
				pointsMainTextBg.transform.localScale = new Vector3 (textScale, textScale, textScale);
				//
				pointsText.GetComponent<Text> ().text = string.Empty;
			} else {
				pointsMainText.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (pointsMainText.GetComponent<RectTransform> ().anchoredPosition.x, 9);
				pointsMainText.GetComponent<Text> ().fontSize = 130;
				pointsMainText.GetComponent<Text> ().text = GameState.Instance.currentPoints.ToString ();
				pointsMainTextBg.GetComponent<Text> ().text = GameState.Instance.currentPoints.ToString ();
				float textScale = GameState.Instance.currentPoints >= 0 && GameState.Instance.currentPoints < 10 ? 1.6f : (GameState.Instance.currentPoints >= -9 && GameState.Instance.currentPoints < 100 ? 1.4f : 1f);
				pointsMainTextBg.transform.localScale = new Vector3 (textScale, textScale, textScale);
				//
				pointsText.GetComponent<Text> ().text = string.Empty;
			}
			//
			float timerBefore = Mathf.CeilToInt (gameTimer);
			// Only time trial counts down; the other modes keep the timer at its starting value.
			if (GameState.currentGameState == gameState.TimeTrialGame) {
				gameTimer = Mathf.Clamp (gameTimer - Time.deltaTime, 0, float.PositiveInfinity);
			}
			// Plays the alarm when the whole second drops while the previous whole second was 1 to
			// 6. For example, 5.02 becoming 4.99 changes the rounded value from 6 to 5 and sounds
			// the alarm.
			if (timerBefore != Mathf.CeilToInt (gameTimer) && timerBefore > 0 && timerBefore <= 6) {
				GameState.Instance.PlayClipAtPoint (Resources.Load (GameState.sfxPath + "alarm") as AudioClip, shootStart.position, 1, 0.2f);
			}
			// The digits turn pink while the rounded second is 1 to 5, and turn pink again in the
			// timer-zero branch below.
			if (timerBefore > 0 && timerBefore < 6) {
				basket.GetComponent<BasketScript>().timerTextDigit1.GetComponent<Text> ().color = GameState.buttonPinkDarkColor;
				basket.GetComponent<BasketScript>().timerTextDigit2.GetComponent<Text> ().color = GameState.buttonPinkDarkColor;
			} else {
				basket.GetComponent<BasketScript>().timerTextDigit1.GetComponent<Text> ().color = GameState.basketTimerColor;
				basket.GetComponent<BasketScript>().timerTextDigit2.GetComponent<Text> ().color = GameState.basketTimerColor;
			}
			// Splits the rounded seconds into two digits, for example 37.2 rounds up to 38, giving
			// digits 3 and 8.
			if (gameTimer > 0) {
				int timerInt = Mathf.CeilToInt (gameTimer);
				if (timerInt >= 0) {
					int digit1 = Mathf.FloorToInt (timerInt / 10f);
					int digit2 = timerInt - digit1 * 10;
					basket.GetComponent<BasketScript>().timerTextDigit1.GetComponent<Text> ().text = digit1.ToString();
					basket.GetComponent<BasketScript>().timerTextDigit2.GetComponent<Text> ().text = digit2.ToString();
				}
			} else {
				basket.GetComponent<BasketScript>().timerTextDigit1.GetComponent<Text> ().color = GameState.buttonPinkDarkColor;
				basket.GetComponent<BasketScript>().timerTextDigit2.GetComponent<Text> ().color = GameState.buttonPinkDarkColor;
				basket.GetComponent<BasketScript>().timerTextDigit1.GetComponent<Text> ().text = "0";
				basket.GetComponent<BasketScript>().timerTextDigit2.GetComponent<Text> ().text = "0";
				// At zero time, the time-trial round ends only after an aim was begun at zero
				// (`isLastShot`), that aim is released, and no fired ball is still undecided.
				// Until `EndGame` is called, further shooting is blocked once a last shot exists.
				if (!levelEnded) {
					if (!aiming && !levelEnded && GameState.Instance.undecidedBallCount <= 0 && isLastShot && GameState.currentGameState == gameState.TimeTrialGame) {
						GameState.Instance.EndGame ();
						levelEnded = true;
					}
					if (isLastShot)
						_ignoreInput = true;
				}
			}
		} else {
			// Before the first shot, this shows the score big, plus the best score for the current
			// mode when one is stored above -10000.
			pointsMainText.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (pointsMainText.GetComponent<RectTransform> ().anchoredPosition.x, 9);
			pointsMainText.GetComponent<Text> ().fontSize = 130;
			pointsMainText.GetComponent<Text> ().text = GameState.Instance.currentPoints.ToString ();
			pointsMainTextBg.GetComponent<Text> ().text = GameState.Instance.currentPoints.ToString ();
			float textScale = GameState.Instance.currentPoints >= 0 && GameState.Instance.currentPoints < 10 ? 1.6f : (GameState.Instance.currentPoints >= -9 && GameState.Instance.currentPoints < 100 ? 1.4f : 1f);
			pointsMainTextBg.transform.localScale = new Vector3 (textScale, textScale, textScale);
			//
			if ((GameState.currentGameState == gameState.TimeTrialGame && GameState.Instance.bestScoreTimeTrial > -10000 || GameState.currentGameState == gameState.ChallengeGame && GameState.Instance.bestScoreChallenge > -10000)) {
				pointsText.GetComponent<Text> ().text = GameState.currentGameState == gameState.TimeTrialGame ? (GameState.GetLocalisedString (26) + " " + GameState.Instance.bestScoreTimeTrial) : (GameState.GetLocalisedString (26) + " " + GameState.Instance.bestScoreChallenge);
			} else {
				pointsText.GetComponent<Text> ().text = string.Empty;
			}
		}
		// Counts how long the current press has been held, in scaled seconds.
		if (aiming)
			timeDown += Time.deltaTime;
		// check if touch already used
		if (Input.touchCount > 0) {
			// A touch that begins over a UI element blocks shooting for this frame.
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				if (GameState.IsPointerOverGameObject (Input.GetTouch (0).fingerId))
					_ignoreInput = true;
			}
		}
		// Combines the frame-only block from overlays into the local flag used below.
		if (ignoreInput) {
			_ignoreInput = true;
		}
		//
		//
		if (GameState.currentGameState == gameState.TimeTrialGame) {
			// Ball-follow mode is turned off once every fired ball is decided. In time trial this
			// applies whether or not the timer is still running; other modes simply wait for no
			// undecided balls.
			if (gameTimer > 0 && GameState.Instance.followBall && GameState.Instance.undecidedBallCount <= 0)
				GameState.Instance.followBall = false;
			else if (gameTimer <= 0 && GameState.Instance.undecidedBallCount <= 0)
				GameState.Instance.followBall = false;
		} else if (GameState.currentGameState == gameState.ChallengeGame) {
			if (GameState.Instance.followBall && GameState.Instance.undecidedBallCount <= 0)
				GameState.Instance.followBall = false;
		} else if (GameState.currentGameState == gameState.PracticeGame) {
			if (GameState.Instance.followBall && GameState.Instance.undecidedBallCount <= 0)
				GameState.Instance.followBall = false;
		}
		//
		if (aiming && gameTimer <= 0 && !isLastShot) {
			// Starting an aim after time runs out marks it as the final shot and starts the
			// last-shot sequence once.
			isLastShot = true;
			GameState.Instance.StartLastShotCoroutine ();
		}
		//
		// START AIMING
		//
		if (Input.GetMouseButtonDown (0) && !_ignoreInput && !GameState.IsPointerOverGameObject (-1) && !levelEnded && !GameState.Instance.tutorialOn) {
			// Pressing outside the UI starts an aim, unless shooting is blocked, the round is
			// over, or the tutorial is showing.
			aiming = true;
			timeDown = 0;
			touchStart = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			//
			Vector2 throwPoint = (Vector2)touchStart - new Vector2 (shootStart.position.x, shootStart.position.y) + new Vector2 (0.5f, 6.25f);
			// Builds an initial aim vector from how far the press is from the shot origin, offset
			// by (0.5, 6.25). `vy0` here is sqrt(2·y/|g|) and `vx0` is x/vy0, while the y part
			// uses sqrt(2·|g|·y). The pair becomes the base that the drag is added to.
			float vy0 = Mathf.Sqrt (2f * throwPoint.y / Mathf.Abs (Physics2D.gravity.y));
			float vx0 = throwPoint.x / vy0;

			float aim_x = Mathf.Sqrt (2f * Mathf.Abs (Physics2D.gravity.y) * throwPoint.y);
			aimDirectionLast = new Vector2 (vx0, aim_x);
			//
			if (!playerJumping) {
				// Any running jump is stopped and the player snapped to the ground pose before the
				// wind-up pose, unless a jump is still shown.
				if (playerJumpCoroutine != null) {
					StopCoroutine (playerJumpCoroutine);
					playerJumping = false;
				}
				transform.position = playerPos;
				SetThrowAnimState (1);
			}
			//
			if (BallButton.activeSelf) {
				// The first aim folds away the ball, character and album buttons.
				BallButton.SetActive (false);
				CharacterButton.SetActive (false);
				AlbumButton.SetActive (false);
			}
		}
		//
		// AIMING
		//
		if (aiming && Input.GetMouseButton (0)) {
			// The aim keeps following the pointer, except after the round has ended with an aim
			// shorter than 1.
			if (!levelEnded || !(aimDirection.magnitude < 1f)) {
				if (!GameState.Instance.tutorialOn) {
					Vector3 touchPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					aimDirection = (Vector2)touchPos - touchStart;
					// The drag is scaled by 1.2 horizontally and 1.7 vertically, then added to the
					// base vector from the press, so a zero drag still gives a forward throw.
					aimDirection = new Vector2 (aimDirection.x * 1.2f, aimDirection.y * 1.7f);
					aimDirection += aimDirectionLast;
				}
			}
		}
		if (aiming && Input.GetMouseButtonUp (0)) {
			// Releasing with an aim of length 1 or less, outside the tutorial, leaves the aim
			// active and changes nothing. Longer aims, or any aim during the tutorial, are
			// resolved here.
			if (aimDirection.magnitude > 1f || GameState.Instance.tutorialOn) {
				aiming = false;
				//
				if (ignoreInput == false) {
					// A release within 30 pixels of the screen bottom, or during a jump, cancels
					// the shot instead of firing, and clears `isLastShot` so the round does not
					// treat it as final.
					if (Input.mousePosition.y > 30f && !playerJumping) {
						//
						if (!levelStarted) {
							// The first real shot starts the round, counts a game played, and
							// starts a recording when recording is allowed and switched on.
							levelStarted = true;
							GameState.Instance.totalGamesPlayed++;
							GameState.Instance.recordingReady = false;
							if (GameState.Instance.canRecord && GameState.Instance.recordingOn) {
								Everyplay.StartRecording ();
							}
						}
						//
						Shoot ();
					} else {
						//
						isLastShot = false;
						if (!playerJumping) {
							transform.position = playerPos;
							SetThrowAnimState (0);
						}
					}
				} else {
					//
					if (!playerJumping) {
						transform.position = playerPos;
						SetThrowAnimState (0);
					}
				}
				// Every resolved release hides the guide dots and resets the aim to the default
				// base and zero.
				ClearGuideLine ();
				aimDirectionLast = new Vector2 (0.2f, 1f);
				aimDirection = Vector2.zero;
			}
		}
		//
		if (GameState.Instance.tutorialOn && Input.GetMouseButtonDown (0)) {
			// Any press while the tutorial is showing closes it; the same press was already
			// excluded from starting an aim above.
			GameState.Instance.tutorialOn = false;
			GameState.Instance.UITutorial.GetComponent<TutorialScript> ().Hide ();
		}
		//
		ignoreInput = false;
	}

	public void Shoot () {
		// Fires the current `aimDirection`: it takes a ball from the pool, launches it with force
		// and spin, copies the selected ball's shop effects onto it, and decides whether the
		// camera follows it.
		shotsFired++;
		SetThrowAnimState (2);
		//
		if (lastBallObject != null) {
			// An earlier ball that is still unscored moves to the UndecidedBall layer, so only the
			// newest ball stays on LastBall.
			if (!lastBallObject.GetComponent<BallScript> ().scored) {
				lastBallObject.layer = LayerMask.NameToLayer ("UndecidedBall");
			}
		}
		// Prefers the first inactive pooled ball. When every ball is active, it recycles the one
		// after the last fired index, wrapping to 0. For example, with 10 balls and last index 9,
		// ball 0 is deactivated and reused.
		int ballId = -1;
		for (int i = 0; i < GameState.ballCount; i++) {
			if (!GameState.Instance.balls [i].activeSelf) {
				ballId = i;
				break;
			}
		}
		if (ballId == -1) {
			ballId = lastBallIndex + 1;
			if (ballId >= GameState.ballCount)
				ballId = 0;
			GameState.Instance.balls [ballId].SetActive (false);
		}
		lastBallIndex = ballId;
		// Deactivating and then reactivating a recycled ball runs its disable and enable
		// callbacks, the same as a fresh pick.
		GameState.Instance.balls [ballId].SetActive (true);
		GameState.Instance.balls [ballId].transform.parent = GameState.Instance.ballContainer.transform;
		GameState.Instance.balls [ballId].transform.position = new Vector3 (shootStart.position.x, shootStart.position.y, shootStart.position.z);
		GameState.Instance.balls [ballId].GetComponent<Collider2D> ().enabled = true;
		GameState.Instance.balls [ballId].GetComponent<Rigidbody2D> ().isKinematic = false;

		// The launch force is the aim vector times 60.
		GameState.Instance.balls [ballId].GetComponent<Rigidbody2D> ().AddForce (new Vector3 (aimDirection.x, aimDirection.y, 0) * 60);
		// With wind, spin follows the wind's direction: 30 in its sign plus 20 times its fraction
		// of the maximum. For example, wind at half the maximum gives 40, and the opposite wind
		// gives -40. With no wind, spin is 30.
		if (GameState.Instance.windSpeed != 0)
			GameState.Instance.balls [ballId].GetComponent<Rigidbody2D> ().AddTorque (Mathf.Sign(GameState.Instance.windSpeed) * 30 + 20 * GameState.Instance.windSpeed / GameState.maxWindSpeed);
		else
			GameState.Instance.balls [ballId].GetComponent<Rigidbody2D> ().AddTorque (30);
		GameState.Instance.balls [ballId].layer = LayerMask.NameToLayer ("LastBall");
		GameState.Instance.balls [ballId].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.spritesPath + "ball" + GameState.currentBallId.ToString("D2"));
		//
		GameState.Instance.balls [ballId].GetComponent<BallScript> ().particlesOn = GameState.Instance.getShopItemById(GameState.currentBallId).particles;
		GameState.Instance.balls [ballId].GetComponent<BallScript> ().gravityOn = GameState.Instance.getShopItemById(GameState.currentBallId).gravityOn;
		GameState.Instance.balls [ballId].GetComponent<BallScript> ().rotateOn = GameState.Instance.getShopItemById(GameState.currentBallId).rotateOn;
		GameState.Instance.balls [ballId].GetComponent<BallScript> ().scalingOn = GameState.Instance.getShopItemById (GameState.currentBallId).scalingOn;
		GameState.Instance.balls [ballId].GetComponent<BallScript> ().velocityType = GameState.Instance.getShopItemById (GameState.currentBallId).velocityType;
		//
		GameState.Instance.balls [ballId].GetComponent<BallScript>().particleBounciness = GameState.Instance.getShopItemById(GameState.currentBallId).particleBounciness;
		//
		lastBallObject = GameState.Instance.balls [ballId];
		// Each shot adds one to the active and the undecided ball counts; `Update` waits for the
		// undecided count to reach zero before ending the game or stopping ball-follow.
		GameState.Instance.currentBallCount++;
		GameState.Instance.undecidedBallCount++;
		//
		if (GameState.currentGameState == gameState.TimeTrialGame) {
			// In time trial, the camera follows only the final shot fired after time ran out.
			if (gameTimer <= 0 && isLastShot) {
				GameState.Instance.followBall = true;
			} else {
				GameState.Instance.followBall = false;
			}
		} else if (GameState.currentGameState == gameState.ChallengeGame) {
			// From the fourth shot on, the camera may follow a shot at most once in any nine
			// shots. For example, after following shot 10, shot 19 is the next eligible one.
			// `SimulatePath` then decides, and only a positive result records the shot.
			if (shotsFired > 3 && (shotsFired > GameState.Instance.lastFollowBallShot + 8 || GameState.Instance.lastFollowBallShot == 0)) {
				GameState.Instance.followBall = SimulatePath (false);
				if (GameState.Instance.followBall)
					GameState.Instance.lastFollowBallShot = shotsFired;
			}
			else
				GameState.Instance.followBall = false;
		} else if (GameState.currentGameState == gameState.PracticeGame) {
			if (shotsFired > 3 && (shotsFired > GameState.Instance.lastFollowBallShot + 8 || GameState.Instance.lastFollowBallShot == 0)) {
				GameState.Instance.followBall = SimulatePath (false);
				if (GameState.Instance.followBall)
					GameState.Instance.lastFollowBallShot = shotsFired;
			}
			else
				GameState.Instance.followBall = false;
		} else if (GameState.currentGameState == gameState.TrickshotGame) {
			GameState.Instance.followBall = false;
		} else {
			GameState.Instance.followBall = false;
		}
		//
	}

	/// <summary>
	/// Hides all 50 guide dots.
	/// </summary>
	public void ClearGuideLine () {
		for (int i = 0; i < 50; i++) {
			guidePoints [i].SetActive (false);
		}
	}

	/// <summary>
	/// Redraws the guide arc every physics step while aiming.
	/// </summary>
	void FixedUpdate () {
		if (aiming) {
			SimulatePath (true);
		}
	}

	/// <summary>
	/// Steps the current aim through the ballistic model and records a point every tenth step. It
	/// reports whether the arc first hits a non-trigger collider on one of the basket boundaries
	/// while falling, from above and close to it. With `_draw`, it also lays out the guide dots,
	/// cut at the first contact.
	/// </summary>
	public bool SimulatePath (bool _draw) {
		//
		bool followBallPath = false;
		//
		positions [0] = new Vector3 (shootStart.position.x, shootStart.position.y);
		//
		float stepDeltaTime;
		// A local copy, so the simulation leaves the field unchanged.
		Vector2 aimDirection = this.aimDirection;
		int shootPathPositionsCount = 0;
		int shootPathPositionsMax = 50;
		// Up to 500 substeps, each about 0.06 world units long because its time is 0.06/|v|.
		// Keeping every tenth gives at most 50 points about 0.6 units apart.
		int shootPathStepsPerFrame = 10;
		float timeDelta = 0.06f;
		//
		Vector2 newPos = positions [0];
		shootPathPositionsCount = 1;
		//
		bool flagFound = false;
		// The index of the first recorded point after contact, and the exact contact position,
		// used to cut the drawn line there.
		int firstPointOnFlagId = -1;
		Vector2 firstPointOnFlag = Vector2.zero;
		//
		float positionLimit = basket.GetComponent<BasketScript> ().basketPos.position.y - 1f;
		//
		for (int i = 1; i < shootPathPositionsMax * shootPathStepsPerFrame; i++) {
			// The step time shrinks as speed grows, so each substep covers about the same
			// distance; a zero vector gives zero steps and no movement.
			if (aimDirection.sqrMagnitude != 0) {
				stepDeltaTime = timeDelta / aimDirection.magnitude;
			} else {
				stepDeltaTime = 0f;
			}
			aimDirection = new Vector2 (aimDirection.x + Physics2D.gravity.x * stepDeltaTime, aimDirection.y + Physics2D.gravity.y * stepDeltaTime);
			// At most five overlaps are collected per test, using a 0.5-unit radius around the
			// current point on the ball layer mask.
			Collider2D[] colliders = new Collider2D[5];
			//
			int collidersFound = Physics2D.OverlapCircleNonAlloc (newPos, 0.5f, colliders, GameState.Instance.ballLayer.value);
			//
			if (collidersFound > 0 && !flagFound) {
				// Overlaps that are all triggers do not count as a hit; the first non-trigger
				// collider is the contact.
				bool triggerColliderFound = true;
				string nonTriggerColliderName = string.Empty;
				for (int k = 0; k < collidersFound; k++) {
					if (!colliders [k].isTrigger) {
						triggerColliderFound = false;
						nonTriggerColliderName = colliders [k].gameObject.name;
						break;
					}
				}
				//
				if (!triggerColliderFound) {
					// Only the first contact is evaluated; later overlaps are skipped by the
					// `!flagFound` check.
					flagFound = true;
					firstPointOnFlag = newPos;
					//
					if (aimDirection.y < 0 && (nonTriggerColliderName.Equals ("boundary01") || nonTriggerColliderName.Equals ("boundary02"))) {
						// A falling hit on boundary01 or boundary02 counts when it lies within 0.3
						// of that boundary's x and at least 0.35 above its y, which marks the shot
						// for ball-follow.
						Vector2 boudaryPos = Vector2.zero;
						if (nonTriggerColliderName.Equals ("boundary01"))
							boudaryPos = (Vector2)basket.GetComponent<BasketScript> ().boundary1.transform.position;
						else
							boudaryPos = (Vector2)basket.GetComponent<BasketScript> ().boundary2.transform.position;
						//
						if (firstPointOnFlag.x > boudaryPos.x - 0.2f - 0.1f && firstPointOnFlag.x < boudaryPos.x + 0.2f + 0.1f && firstPointOnFlag.y >= boudaryPos.y + 0.1f + 0.25f) {
							followBallPath = true;
						}
					}
				}
			}
			//
			newPos = newPos + aimDirection * stepDeltaTime;
			// Every tenth substep is stored as a dot point; substeps beyond 50 stored points are
			// still counted but not written.
			if (i % shootPathStepsPerFrame == 0) {
				if (shootPathPositionsCount < shootPathPositionsMax) {
					positions [shootPathPositionsCount] = newPos;
					if (flagFound && firstPointOnFlagId == -1) {
						firstPointOnFlagId = shootPathPositionsCount;
					}
				}
				shootPathPositionsCount++;
			}
			//
			if (aimDirection.y < 0) {
				// Drawing stops at the apex, while prediction continues down to the basket limit.
				if (_draw) {
					break;
				} else {
					if (newPos.y < positionLimit)
						break;
				}
			}
		}
		//
		if (_draw) {
			// Drops the last two points and caps the count at 50.
			shootPathPositionsCount = Mathf.Clamp (shootPathPositionsCount - 2, 0, shootPathPositionsMax);
			//
			if (flagFound && firstPointOnFlagId > -1 && firstPointOnFlagId < shootPathPositionsCount) {
				// When contact comes before the end, the line is cut at the first point recorded
				// after contact, and that slot is replaced with the exact contact position as the
				// final dot.
				shootPathPositionsCount = firstPointOnFlagId;
				positions [shootPathPositionsCount] = firstPointOnFlag;
				shootPathPositionsCount++;
			}
			//
			float alpha = 1;
			//
			int shown = 0;
			//
			for (int i = 0; i < shootPathPositionsCount; i++) {
				// Dots are placed at z -1.
				Vector3 positionVector = new Vector3 (positions [i].x, positions [i].y, -1f);
				guidePoints [i].transform.position = positionVector;
				//
				float easeT = GameState.QuadEaseOut (i, 0f, 1f, shootPathPositionsCount);
				Color color = Color.white;
				alpha = Mathf.Lerp (0f, 1f, easeT);
				//
				if (playerJumping) {
					// While the player is still jumping from the last throw, the line is kept
					// faint at no more than 0.3 alpha.
					alpha = Mathf.Clamp (alpha, 0, 0.3f);
				}
				//
				float scale = 0.9f;
				//
				if (GameState.Instance.feverActive) {
					// During fever, all dots use the fever sprite at full opacity, ignoring the
					// fade.
					guidePoints [i].GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> (GameState.spritesPath + "guide-line-fever");
					guidePoints [i].GetComponent<SpriteRenderer> ().color = new Color (color.r, color.g, color.b, 1);
				} else {
					// The dot's offset to the basket desk is tested against the desk sprite's
					// bounds, with z set to the desk's z. Dots that pass use the over-basket
					// sprite, and the rest use the normal guide sprite.
					Vector3 pivotPos = basket.GetComponent<BasketScript> ().desk.transform.position;
					Vector3 relativePivotPos = pivotPos - guidePoints [i].transform.position;
					relativePivotPos = new Vector3 (relativePivotPos.x, relativePivotPos.y, pivotPos.z);
					if (basket.GetComponent<BasketScript> ().desk.GetComponent<SpriteRenderer> ().sprite.bounds.Contains (relativePivotPos)) {
						guidePoints [i].GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> (GameState.spritesPath + "guide-line-over-basket");
					} else {
						guidePoints [i].GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> (GameState.spritesPath + "guide-line");
					}
					guidePoints [i].GetComponent<SpriteRenderer> ().color = new Color (color.r, color.g, color.b, alpha);
				}
				guidePoints [i].transform.localScale = new Vector2 (scale, scale);
				guidePoints [i].SetActive (true);
				shown++;
			}
			//
			for (int i = shootPathPositionsCount; i < shootPathPositionsMax; i++) {
				// Hides pooled dots beyond the drawn count, so a shorter arc clears the rest of a
				// longer one.
				guidePoints [i].SetActive (false);
			}
		}
		//
		return followBallPath;
	}
	#endregion	
}
