/*
 * Drives the first-run tutorial. Run shows the logo and start button over the game-over panel and
 * moves the basket. StartIntro hides them, shows the background overlay and starts IntroFingerIn.
 * That sequence has a character type a message, slides in a finger whose circling steers the
 * player's aim and redraws its path, and shoots. It then fades the overlay, waits for the ball to
 * be decided, shows a second message and calls GameState.GameIntro(false). Each message blocks
 * until ContinueButton clears waitTillButton.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameIntroScript : MonoBehaviour {

	public GameObject finger;
	public GameObject fingerShadow;
	public GameObject fingerTouch;
	public GameObject fingerArrow1;
	public GameObject fingerArrow2;
	public GameObject fingerArrow3;

	public GameObject startButton;
	public GameObject gameLogo;

	public GameObject character;
	public GameObject characterText;
	public GameObject continueButton;

	public bool waitTillButton;

	/// <summary>
	/// Local positions of the finger shadow: it slides up from below to the target and back out.
	/// </summary>
	Vector2 fingerInStartPos = new Vector2 (100, -800);
	Vector2 fingerInTargetPos = new Vector2 (100, -450);

	/// <summary>
	/// The finger's local offset before pressing. It moves to zero to press and back to lift.
	/// </summary>
	Vector2 fingerTouchStartPos = new Vector2 (5, -5);
	Vector2 fingerTouchTargetPos = Vector2.zero;

	/// <summary>
	/// Base aim for the demo throw. The circling adds -2 to 2 in x and -4 to 0 in y around it.
	/// </summary>
	Vector2 aimDirectionStart = new Vector2(5.2f, 30f);

	/// <summary>
	/// Off-screen local position that the character slides in from and back to.
	/// </summary>
	Vector2 characterStart = new Vector2 (0, -550);

	/// <summary>
	/// Captured in Start and put back after the fade, so the overlay keeps its normal tint the next
	/// time it is shown.
	/// </summary>
	Color bgOverlayColor;


	// Use this for initialization
	void Start () {

	bgOverlayColor = GameState.Instance.backgroundOverlay.GetComponent<SpriteRenderer>().color;



	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Picks one of two text layouts: 38 pt in a 560-wide box when _chinese is true, otherwise 45
	/// pt in a 550-wide box.
	/// </summary>
	public void FontChanged(bool _chinese)
	{
		if (_chinese)
		{
			characterText.GetComponent<RectTransform>().sizeDelta = new Vector2 (560,200);
			characterText.GetComponent<Text>().fontSize = 38;
		}

		else 
		{
			characterText.GetComponent<RectTransform>().sizeDelta = new Vector2 (550,200);
			characterText.GetComponent<Text>().fontSize = 45;

		}
	}

	/// <summary>
	/// Hides every tutorial element. Clearing waitTillButton also ends the wait in any CharacterIn
	/// that is still running.
	/// </summary>
	public void Init()
	{
		startButton.SetActive(false);
		gameLogo.SetActive(false);

		fingerShadow.SetActive(false);
		finger.SetActive(false);
		fingerTouch.SetActive(false);

		character.SetActive(false);
		characterText.GetComponent<Text>().text = string.Empty;
		continueButton.SetActive(false);

		waitTillButton = false;
	}

	public void Run()
	{
		// disable score text
		
		GameState.Instance.player.pointsMainText.SetActive(false);
		GameState.Instance.player.pointsMainTextBg.SetActive(false);
		GameState.Instance.player.pointsText.SetActive(false);
		
		GameState.Instance.GameOverPanel.SetActive(true);

		Init ();

		startButton.SetActive(true);
		gameLogo.SetActive(true);
		
		fingerShadow.SetActive(false);
		finger.SetActive(false);
		fingerTouch.SetActive(false);
		
		character.SetActive(false);
		characterText.GetComponent<Text>().text = string.Empty;

		// MoveBasket is GameState's iterator but runs on this component, so it stops if this
		// object is deactivated.
		StartCoroutine (GameState.Instance.MoveBasket(new Vector2(3.5f,5f), true));

	}
	
	/// <summary>
	/// Leaves the start screen: hides the game-over panel, keeps only the score background, resets
	/// the throw animation to state 0 and starts the finger sequence.
	/// </summary>
	public void StartIntro()
	{
		startButton.SetActive(false);
		gameLogo.SetActive(false);

		GameState.Instance.GameOverPanel.SetActive(false);

		GameState.Instance.backgroundOverlay.SetActive(true);

		GameState.Instance.player.pointsMainText.SetActive(false);
		GameState.Instance.player.pointsMainTextBg.SetActive(true);
		GameState.Instance.player.pointsText.SetActive(false);

		GameState.Instance.player.GetComponent<PlayerScript>().SetThrowAnimState(0);
		
		StartCoroutine (IntroFingerIn());

	}

	/// <summary>
	/// Slides the character in over _inTime and types _text one character every 0.03 s. It then
	/// waits for ContinueButton, slides out and hides. All timing uses unscaled time, so it keeps
	/// running when Time.timeScale is 0.
	/// </summary>
	public IEnumerator CharacterIn(float _inTime, float _waitTime, string _text)
	{
		continueButton.SetActive(false);
		
		character.transform.localPosition = characterStart;
		characterText.GetComponent<Text>().text = "<color=#ffffff>" + _text + "</color>";
		
		character.SetActive(true);
		
		float startTime = Time.unscaledTime;
		
		while (Time.unscaledTime - startTime < _inTime)
		{
			
			float t = GameState.QuadEaseIn(Time.unscaledTime - startTime, 0, 1f, _inTime);
			
			character.transform.localPosition = Vector2.Lerp(characterStart, Vector2.zero, t);
			
			yield return null;
		}
		
		character.transform.localPosition = Vector2.zero;
		
		int i = 0;
		
		while (i < _text.Length)
		{
			// The first i characters keep the Text's own colour and the rest are wrapped in white.
			// For "Hi" with i = 1 the markup is H<color=#ffffff>i</color>. A 40-character message
			// takes about 1.2 s.
			characterText.GetComponent<Text>().text = _text.Substring(0, i) + "<color=#ffffff>" + _text.Substring(i) + "</color>";
			
			startTime = Time.unscaledTime;
			
			while (Time.unscaledTime - startTime < 0.03f)
			{
				yield return null;
			}
			
			i += 1;
		}
		
		characterText.GetComponent<Text>().text = _text;


		startTime = Time.unscaledTime;
		
		continueButton.SetActive(true);
		waitTillButton = true;
		// Spins until ContinueButton or Init clears the flag.
		while (waitTillButton)
		{
			yield return null;
		}
		
		startTime = Time.unscaledTime;
		
		while (Time.unscaledTime - startTime < _inTime)
		{
			float t = GameState.QuadEaseOut(Time.unscaledTime - startTime, 0, 1f, _inTime);
			
			character.transform.localPosition = Vector2.Lerp(Vector2.zero, characterStart, t);
			
			yield return null;
		}
		
		character.transform.localPosition = characterStart;
		
		character.SetActive(false);
	}
	
	IEnumerator IntroFingerIn()
	{
		// Unlike the unscaled animation loops, these WaitForSeconds pauses follow Time.timeScale.
		yield return new WaitForSeconds(0.3f);
		
		float characterInTime = 0.3f;
		float fingerInTime = 0.5f;
		float fingerTouchTime = 0.3f;
		float fingerMoveTime = 4f;
		
		float startTime = Time.unscaledTime;
		
		// Yielding the started coroutine holds the finger back until the first message is
		// dismissed.
		yield return StartCoroutine(CharacterIn (characterInTime, 3f, GameState.GetLocalisedString(13)));
		
		yield return new WaitForSeconds(0.3f);
		fingerShadow.SetActive(true);
		
		fingerShadow.transform.localPosition = fingerInStartPos;
		
		finger.SetActive (true);
		
		finger.transform.localPosition = fingerTouchStartPos;
		
		startTime = Time.unscaledTime;
		while (Time.unscaledTime - startTime < fingerInTime)
		{
			float t = GameState.QuadEaseIn(Time.unscaledTime - startTime, 0, 1f, fingerInTime);
			
			fingerShadow.transform.localPosition = Vector2.Lerp(fingerInStartPos, fingerInTargetPos, t);
			
			yield return null;
		}
		
		fingerShadow.transform.localPosition = fingerInTargetPos;
		
		yield return new WaitForSeconds(1f);
		
		startTime = Time.unscaledTime;
		while (Time.unscaledTime - startTime < fingerTouchTime)
		{
			float t = GameState.QuadEaseIn(Time.unscaledTime - startTime, 0, 1f, fingerTouchTime);
			
			finger.transform.localPosition = Vector2.Lerp(fingerTouchStartPos, fingerTouchTargetPos, t);
			
			yield return null;
		}
		
		finger.transform.localPosition = fingerTouchTargetPos;

		fingerTouch.GetComponent<Image>().color = Color.white;
		fingerArrow1.GetComponent<Image>().color = Color.white;
		fingerArrow2.GetComponent<Image>().color = Color.white;
		fingerArrow3.GetComponent<Image>().color = Color.white;

		fingerTouch.SetActive(true);
		
		GameState.Instance.player.aimDirection = aimDirectionStart;
		// Redraws the predicted path so the guide line matches the demo aim.
		GameState.Instance.player.SimulatePath(true);

		GameState.Instance.player.GetComponent<PlayerScript>().SetThrowAnimState(1);
		
		yield return new WaitForSeconds(1f);
		
		startTime = Time.unscaledTime;
		
		while (Time.unscaledTime - startTime <= fingerMoveTime)
		{
			
			// t makes two full turns over fingerMoveTime. At 1 s of 4, t = 0.25 * 4π = π, so the
			// offset is (0, -2): the shadow sits 100 units below its target and the aim is 4
			// lower.
			float t = Mathf.Clamp(((Time.unscaledTime - startTime) / fingerMoveTime), 0f, 1f) * 2 * Mathf.PI * 2;
			
			// Subtracting 1 from the cosine makes the offset zero at the start and at each full
			// turn, so the circling begins and ends at the target pose without a jump.
			Vector2 offset = new Vector2(Mathf.Sin(t), Mathf.Cos(t) - 1);
			
			fingerShadow.transform.localPosition = fingerInTargetPos + (offset * 50);
			
			GameState.Instance.player.aimDirection = aimDirectionStart + (offset * 2);
			GameState.Instance.player.SimulatePath(true);
			
			yield return null;
		}
		
		fingerShadow.transform.localPosition = fingerInTargetPos;
		
		GameState.Instance.player.aimDirection = aimDirectionStart;
		GameState.Instance.player.SimulatePath(true);

		yield return new WaitForSeconds(1f);
		
		fingerTouch.SetActive(false);

		// The guide line is cleared before Shoot fires the demo throw with the base aim.
		GameState.Instance.player.ClearGuideLine();
		
		GameState.Instance.player.Shoot();
		
		startTime = Time.unscaledTime;
		while (Time.unscaledTime - startTime < fingerTouchTime)
		{
			float t = GameState.QuadEaseIn(Time.unscaledTime - startTime, 0, 1f, fingerTouchTime);
			
			finger.transform.localPosition = Vector2.Lerp(fingerTouchTargetPos, fingerTouchStartPos, t);
			
			yield return null;
		}
		
		finger.transform.localPosition = fingerTouchStartPos;
		
		startTime = Time.unscaledTime;
		while (Time.unscaledTime - startTime < fingerInTime)
		{
			float t = GameState.QuadEaseIn(Time.unscaledTime - startTime, 0, 1f, fingerInTime);
			
			fingerShadow.transform.localPosition = Vector2.Lerp(fingerInTargetPos, fingerInStartPos, t);
			
			yield return null;
		}
		
		fingerShadow.transform.localPosition = fingerInStartPos;
		
		fingerShadow.SetActive(false);
		
		startTime = Time.unscaledTime;
		while (Time.unscaledTime - startTime < fingerTouchTime)
		{
			float t = GameState.QuadEaseIn(Time.unscaledTime - startTime, 0, 1f, fingerTouchTime);
			
			// Fades the overlay toward transparent white, then hides it and restores the saved
			// colour.
			GameState.Instance.backgroundOverlay.GetComponent<SpriteRenderer>().color = Color.Lerp(bgOverlayColor, new Color(1,1,1,0), t);
			
			yield return null;
		}
		
		GameState.Instance.backgroundOverlay.SetActive(false);
		GameState.Instance.backgroundOverlay.GetComponent<SpriteRenderer>().color = bgOverlayColor;
		
		startTime = Time.unscaledTime;
		
		float ballScoredWaitTime = 5f;
		// Waits for the thrown ball to be decided, for at most 5 s, so the intro continues even if
		// undecidedBallCount never reaches zero.
		while (GameState.Instance.undecidedBallCount > 0 && Time.unscaledTime - startTime < ballScoredWaitTime)
		{
			yield return null;
		}

		yield return StartCoroutine(CharacterIn (characterInTime, 3f, GameState.GetLocalisedString(37)));

		
		GameState.Instance.firstRun = false;
		
		GameState.Instance.GameIntro(false);
	}

	/// <summary>
	/// Clears waitTillButton, which ends the wait loop of a running CharacterIn. When no message is
	/// waiting, it only sets the flag.
	/// </summary>
	public void ContinueButton()
	{
		waitTillButton = false;
	}


}
