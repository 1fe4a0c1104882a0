/*
 * Runs the prize screen, which offers a ball box and a character box. Choosing one through
 * PrizeSelected starts OpenPrize. That coroutine picks a random item while avoiding recent picks
 * and forces a locked item after repeated duplicates. It then unlocks the item, takes 100 diamonds
 * and saves, and animates the other box away while zooming and shaking the chosen one. Finally it
 * flashes the screen, reveals the prize and rains confetti when the item is new. Init restores the
 * two-box layout on Start, OnEnable and WinAgain, and Play equips the won item before closing
 * through GameState.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class WinPrizeScript : MonoBehaviour {
	
	public GameObject PrizeBoxBall;
	public GameObject PrizeBoxCharacter;
	public GameObject WinPrizeFlashPanel;
	public GameObject PrizeImage;
	public GameObject PrizeNameText;
	public GameObject PrizeInfoText;
	public GameObject PrizeClaimedButtons;
	public GameObject WinPrizeAgainButton;

	public GameObject DiamondWrapper;
	public GameObject DiamondText;
	public GameObject BackButton;
	
	public GameObject ShareImageWide;
	public GameObject ShareImage;
	public GameObject ShareReplay;
	
	// Confetti
	public GameObject confettiHolder;
	/// <summary>
	/// The confetti pool is built lazily on the first reveal and then reused for the life of this
	/// instance.
	/// </summary>
	private bool confettiInited = false;
	public GameObject[] confetti;
	/// <summary>
	/// Both InitConfetti and UpdateConfetti loop up to this count.
	/// </summary>
	public static int confettiCount = 40;
	/// <summary>
	/// Spacing for confetti spawns: UpdateConfetti activates at most one piece per 0.03 s.
	/// </summary>
	private float lastConfettiTime;
	/// <summary>
	/// Spawn area, set to 90% of the UIGame canvas size when the pool is built.
	/// </summary>
	private Vector2 screenSize;
	
	/// <summary>
	/// After a pick, OpenPrize sets only one of these two fields and Init clears both, so Play can
	/// tell which kind was won.
	/// </summary>
	public GameState.ShopItem wonItemBall;
	public GameState.CharacterItem wonItemCharacter;
	
	/// <summary>
	/// Distance the unchosen box slides to the right, which is enough to leave the canvas.
	/// </summary>
	float canvasWidth;
	
	float baseBoxScale = 1.2f;
	float zoomBoxScale = 1.6f;
	
	/// <summary>
	/// Holds -1 after Init until OpenPrize picks an index.
	/// </summary>
	private int wonPrizeIndex;
	
	// Use this for initialization
	
	void Awake()
	{
		confettiInited = false;
	}
	
	void Start ()
	{
		Init();
	}
	
	/// <summary>
	/// OnEnable runs before Start on the first activation, so Init runs twice then; it only sets
	/// values, so repeating it is harmless.
	/// </summary>
	void OnEnable()
	{
		Init();
	}
	
	void Init ()
	{
		canvasWidth = GameState.Instance.UIGame.GetComponent<RectTransform>().sizeDelta.x;
		WinPrizeFlashPanel.SetActive(false);
		BackButton.SetActive(true);
		
		PrizeBoxBall.GetComponent<Button>().enabled = true;
		// The ball box rests at y=200 and the character box at y=-300; OpenPrize later moves the
		// chosen one to (0,-50).
		PrizeBoxBall.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 200f);
		PrizeBoxBall.GetComponent<RectTransform>().localScale = new Vector3(baseBoxScale, baseBoxScale, 1f);
		PrizeBoxBall.SetActive(true);
		
		PrizeBoxCharacter.GetComponent<Button>().enabled = true;
		PrizeBoxCharacter.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -300f);
		PrizeBoxCharacter.GetComponent<RectTransform>().localScale = new Vector3(baseBoxScale, baseBoxScale, 1f);
		PrizeBoxCharacter.SetActive(true);
		
		PrizeImage.SetActive(false);
		PrizeNameText.SetActive(false);
		PrizeInfoText.SetActive(false);
		PrizeClaimedButtons.SetActive(false);
		// 100 diamonds is the price of a prize; below that the retry button is disabled and drawn
		// dark gray.
		WinPrizeAgainButton.GetComponent<Button>().enabled = GameState.Instance.totalCoins >= 100 ? true : false;
		WinPrizeAgainButton.GetComponent<Image>().color = GameState.Instance.totalCoins >= 100 ? Color.white : new Color(0.25f, 0.25f, 0.25f, 1f);
		DiamondText.GetComponent<Text>().text = GameState.Instance.totalCoins.ToString();
		DiamondWrapper.SetActive(true);
		
		wonItemBall = null;
		wonItemCharacter = null;
		wonPrizeIndex = -1; 
	}

	// Update is called once per frame
	void Update ()
	{
		if (ShareReplay.activeSelf)
		{
			bool flash = (Mathf.FloorToInt(Time.time * 1.5f)) % 2 == 0;
			ShareReplay.GetComponent<Image>().color = flash ? Color.white : GameState.buttonPinkDarkColor;
		}
		
		// When the player can afford another prize, this flashing overrides the white colour set
		// in Init; below 100 the gray stays.
		if (GameState.Instance.totalCoins >= 100)
		{
			bool flash = (Mathf.FloorToInt(Time.time * 1.5f)) % 2 == 0;
			WinPrizeAgainButton.GetComponent<Image>().color = flash ? Color.white : GameState.buttonPinkDarkColor;
		}
	}
	
	/// <summary>
	/// A _prizeType of 1 opens the ball box, and any other value opens the character box.
	/// </summary>
	public void PrizeSelected(int _prizeType)
	{
		StartCoroutine(OpenPrize(_prizeType));
	}
	
	IEnumerator OpenPrize(int _prizeType)
	{
		// Both box buttons are disabled immediately, so another press on the boxes cannot start a
		// second run while this one plays.
		BackButton.SetActive(false);
		PrizeBoxBall.GetComponent<Button>().enabled = false;
		PrizeBoxCharacter.GetComponent<Button>().enabled = false;
		GameState.Instance.recordingReady = false;
		
		if (GameState.Instance.canRecord && GameState.Instance.recordingOn)
		{
			Everyplay.StartRecording();
		}
				
		yield return new WaitForSeconds(0.1f);
		
		bool wasUnlockedAlready = true;
		if (_prizeType == 1)
		{
			// The int Range excludes its maximum, giving ball indices 2 to 75; the reroll skips
			// each of the last three ball picks.
			wonPrizeIndex = UnityEngine.Random.Range(2, 76);
			while (wonPrizeIndex == GameState.Instance.lastWonPrizeIndex1 || wonPrizeIndex == GameState.Instance.lastWonPrizeIndex2 || wonPrizeIndex == GameState.Instance.lastWonPrizeIndex3)
			{
				wonPrizeIndex = UnityEngine.Random.Range(2, 76);
			}
			
			wonItemBall = GameState.shopItems[wonPrizeIndex];
			wasUnlockedAlready = wonItemBall.unlocked;
			
			// lastNewBall counts consecutive already-owned balls. On the fourth repeat it exceeds
			// 3, is reset to 0, and a random locked ball replaces the pick if one exists (an id
			// above -1).
			if (wasUnlockedAlready)
			{
				GameState.Instance.lastNewBall = GameState.Instance.lastNewBall + 1;
				
				if (GameState.Instance.lastNewBall > 3)
				{
					GameState.Instance.lastNewBall = 0;
					int wonId = GameState.Instance.PickRandomLockedBallIndex();
					if (wonId > -1)
					{
						wonPrizeIndex = wonId;
						wonItemBall = GameState.shopItems[wonPrizeIndex];
						// The override item is normally locked, so the reveal then treats it as
						// new.
						wasUnlockedAlready = wonItemBall.unlocked;
						GameAnalytics.NewDesignEvent("winPrizeOverride");
					}
				}
			}
			else
			{
				GameState.Instance.lastNewBall = 0;
			}
			
			
			// Shifts the three-slot history so the oldest pick drops out and this pick becomes the
			// newest one to avoid.
			GameState.Instance.lastWonPrizeIndex1 = GameState.Instance.lastWonPrizeIndex2;
			GameState.Instance.lastWonPrizeIndex2 = GameState.Instance.lastWonPrizeIndex3;
			GameState.Instance.lastWonPrizeIndex3 = wonPrizeIndex;
			
			// The item is unlocked whether or not it was owned already, and the 100-diamond cost
			// is taken here.
			GameState.shopItems[wonPrizeIndex].unlocked = true;
			GameState.Instance.totalCoins = GameState.Instance.totalCoins - 100;
			DiamondText.GetComponent<Text>().text = GameState.Instance.totalCoins.ToString();
			// UIMainMenuScript needs this flag false before it flashes the shop and album buttons.
			GameState.Instance.firstWinPrize = false;
		}
		else
		{
			// Character indices run from 3 to 10, and only the single previous character pick is
			// avoided.
			wonPrizeIndex = UnityEngine.Random.Range(3, 11);
			
			while (wonPrizeIndex == GameState.Instance.lastWonPrizeId1Character)
			{
				wonPrizeIndex = UnityEngine.Random.Range(3, 11);
			}
			
			wonItemCharacter = GameState.characterItems[wonPrizeIndex];
			wasUnlockedAlready = wonItemCharacter.unlocked;
			
			if (wasUnlockedAlready)
			{
				GameState.Instance.lastNewCharacter = GameState.Instance.lastNewCharacter + 1;
				
				// Same four-repeat rule as for balls, using lastNewCharacter and
				// PickRandomLockedCharacter.
				if (GameState.Instance.lastNewCharacter > 3)
				{
					GameState.Instance.lastNewCharacter = 0;
					int wonId = GameState.Instance.PickRandomLockedCharacter();
					if (wonId > -1)
					{
						wonPrizeIndex = wonId;
						wonItemCharacter = GameState.characterItems[wonPrizeIndex];
						wasUnlockedAlready = wonItemCharacter.unlocked;
						GameAnalytics.NewDesignEvent("winPrizeOverride");
					}
				}
			}
			else
			{
				GameState.Instance.lastNewCharacter = 0;
			}
			
			GameState.Instance.lastWonPrizeId1Character = wonPrizeIndex;
			
			GameState.characterItems[wonPrizeIndex].unlocked = true;
			GameState.Instance.totalCoins = GameState.Instance.totalCoins - 100;
			DiamondText.GetComponent<Text>().text = GameState.Instance.totalCoins.ToString();
			GameState.Instance.firstWinPrize = false;
		}
		
		// Each move eases progress p from 0 to 1 over 0.3 s with QuadEaseOut and Lerps the box
		// along it.
		float animStartTime = Time.time;
		float animDuration = 0.3f;
		
		if (_prizeType == 1)
		{
			Vector2 startPos = PrizeBoxCharacter.GetComponent<RectTransform>().anchoredPosition;
			Vector2 finalPos = new Vector2(PrizeBoxCharacter.GetComponent<RectTransform>().anchoredPosition.x + canvasWidth, PrizeBoxCharacter.GetComponent<RectTransform>().anchoredPosition.y);
			
			// The loop exits once elapsed time passes 0.3 s, so the last frame may stop short of
			// p=1; the slid box is hidden and the chosen box is snapped to its end values
			// afterwards.
			while (Time.time - animStartTime <= animDuration) //0.3
			{
				float p = GameState.QuadEaseOut(Time.time - animStartTime, 0f, 1f, animDuration);
				PrizeBoxCharacter.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startPos, finalPos, p);
				yield return null;
			}
			
			PrizeBoxCharacter.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			
			animStartTime = Time.time;
			startPos = PrizeBoxBall.GetComponent<RectTransform>().anchoredPosition;
			finalPos = new Vector2(0f, -50f);
			
			while (Time.time - animStartTime <= animDuration) //0.3
			{
				float p = GameState.QuadEaseOut(Time.time - animStartTime, 0f, 1f, animDuration);
				PrizeBoxBall.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startPos, finalPos, p);
                // Zooms the chosen box from 1.2 to 1.6 while it moves to (0,-50).
                PrizeBoxBall.GetComponent<RectTransform>().localScale = Vector3.Lerp(new Vector3(baseBoxScale,baseBoxScale,1), new Vector3(zoomBoxScale,zoomBoxScale,1), p);
				yield return null;
			}
			
			PrizeBoxBall.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -50f);
            PrizeBoxBall.GetComponent<RectTransform>().localScale = new Vector3(zoomBoxScale,zoomBoxScale,1);
		}
		else
		{
			Vector2 startPos = PrizeBoxBall.GetComponent<RectTransform>().anchoredPosition;
			Vector2 finalPos = new Vector2(PrizeBoxBall.GetComponent<RectTransform>().anchoredPosition.x + canvasWidth, PrizeBoxBall.GetComponent<RectTransform>().anchoredPosition.y);
			
			while (Time.time - animStartTime <= animDuration) //0.3
			{
				float p = GameState.QuadEaseOut(Time.time - animStartTime, 0f, 1f, animDuration);
				PrizeBoxBall.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startPos, finalPos, p);
				yield return null;
			}
			
			PrizeBoxBall.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			
			animStartTime = Time.time;
			startPos = PrizeBoxCharacter.GetComponent<RectTransform>().anchoredPosition;
			finalPos = new Vector2(0f, -50f);
			
			while (Time.time - animStartTime <= animDuration) //0.3
			{
				float p = GameState.QuadEaseOut(Time.time - animStartTime, 0f, 1f, animDuration);
				PrizeBoxCharacter.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startPos, finalPos, p);
                PrizeBoxCharacter.GetComponent<RectTransform>().localScale = Vector3.Lerp(new Vector3(baseBoxScale,baseBoxScale,1), new Vector3(zoomBoxScale,zoomBoxScale,1), p);
				yield return null;
			}
			
			PrizeBoxCharacter.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -50f);
            PrizeBoxCharacter.GetComponent<RectTransform>().localScale = new Vector3(zoomBoxScale,zoomBoxScale,1);
		}
		yield return new WaitForSeconds(0.3f);
		 
		GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "box-shake") as AudioClip,
			                                   transform.position,
			                                   1f,
			                                   1f);
		
		float giftStartTime = Time.time;
		float giftFlashTime = 0.3f;
		
		// Saves the zoomed scale so it can be restored on the box once the box is hidden.
		Vector2 giftScale = _prizeType == 1 ? PrizeBoxBall.transform.localScale : PrizeBoxCharacter.transform.localScale;
		
		// The shake lasts 2 s. Its amplitude falls linearly from 25 to 0 while its frequency rises
		// from 15 to 60, and y oscillates at twice the x frequency. At 1 s, for example, amplitude
		// is 12.5 and frequency 37.5.
		float shakeDuration = 2f;
		float m_shakeFrequency = 15f;
		float m_shakeBounds = 25f;
		Vector2 m_shakeStartDir = new Vector2(1, 1);
		
		float m_shakeStartTime = Time.time;
		
		while (Time.time - m_shakeStartTime <= shakeDuration)
		{
			float shakeTimer = Time.time - m_shakeStartTime;
			float t = shakeTimer / shakeDuration;
			float frequency = Mathf.Lerp(m_shakeFrequency, 4 * m_shakeFrequency, t);
			
			Vector2 offset = new Vector2(Mathf.Lerp(m_shakeBounds, 0f, t) * Mathf.Sin(shakeTimer * frequency), Mathf.Lerp(m_shakeBounds, 0f, t) * Mathf.Sin(shakeTimer * frequency * 2f));
			// The offset is centred on y=-50, the position the chosen box was zoomed to.
			Vector2 m_shakeOffset = new Vector2(offset.x * m_shakeStartDir.x, -50f + offset.y * m_shakeStartDir.y);
			
			if (_prizeType == 1)
			{
				PrizeBoxBall.transform.localPosition = m_shakeOffset;
			}
			else
			{
				PrizeBoxCharacter.transform.localPosition = m_shakeOffset;
			}
			yield return null;
		}
		
		GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "box-rip-short") as AudioClip,
			                                   transform.position,
			                                   1f,
			                                   1f);
		
		WinPrizeFlashPanel.SetActive(true);
		
		if (_prizeType == 1)
		{
			PrizeBoxBall.SetActive(false);
			PrizeBoxBall.transform.localScale = giftScale;
		}
		else
		{
			PrizeBoxCharacter.SetActive(false);
			PrizeBoxCharacter.transform.localScale = giftScale;
		}
		
		// Recounts unlocked items and unlocks environments before SaveBase, so the new unlock and
		// the diamond deduction are saved together.
		GameState.Instance.CountUnlockedShopItems();
		GameState.Instance.CountUnlockedCharacterItems();
		GameState.Instance.UnlockEnvironments();	
		GameState.Instance.SaveBase();
		
		if (!confettiInited)
			InitConfetti();
		
		// Ids are padded to two digits, so ball id 7 loads "ball07".
		string prizeFile = _prizeType == 1 ? "ball" + wonItemBall.id.ToString("D2") : "character" + wonItemCharacter.id.ToString("D2");
		
		Sprite prizeImage = Resources.Load<Sprite>(GameState.spritesPath + prizeFile);
		// Width is fixed at 100 and height follows the sprite's aspect; a sprite twice as wide as
		// it is tall gives 100 by 50.
		PrizeImage.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f * (prizeImage.bounds.size.y/prizeImage.bounds.size.x));
		PrizeImage.GetComponent<Image>().sprite = prizeImage;
		PrizeImage.GetComponent<Image>().material = _prizeType == 1 ? GameState.Instance.normalSprite : GameState.Instance.normalSkinSprite;
		PrizeImage.SetActive(true);
		
		string prizeDescription = _prizeType == 1 ? wonItemBall.description : wonItemCharacter.description;
		PrizeNameText.GetComponent<Text>().text = prizeDescription;
		PrizeNameText.SetActive(true);
		
		// Localised string 17 is shown only for a newly unlocked item; a duplicate gets an empty
		// line.
		PrizeInfoText.GetComponent<Text>().text = wasUnlockedAlready ? string.Empty : GameState.GetLocalisedString(17);
		PrizeInfoText.SetActive(true);
		
		if (!wasUnlockedAlready)
		{
		// The int Range excludes its maximum, so crowd-01 to crowd-07 and clap-01 to clap-05 are
		// possible.
		GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "crowd-0" + UnityEngine.Random.Range(1, 8).ToString()) as AudioClip,
			                                   transform.position,
			                                   1f,
			                                   1f);		
		GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "clap-0" + UnityEngine.Random.Range(1, 6).ToString()) as AudioClip,
			                                   transform.position,
			                                   1f,
			                                   1f);
		}
		
		// Re-evaluated after the deduction: 150 diamonds drop to 50 and the retry button turns
		// gray.
		WinPrizeAgainButton.GetComponent<Button>().enabled = GameState.Instance.totalCoins >= 100 ? true : false;
		WinPrizeAgainButton.GetComponent<Image>().color = GameState.Instance.totalCoins >= 100 ? Color.white : new Color(0.25f, 0.25f, 0.25f, 1f);
		
		// With an active Everyplay recording, the share image and flashing replay button appear;
		// otherwise only the wide share image is shown.
		if (GameState.Instance.canRecord && GameState.Instance.recordingOn && Everyplay.IsRecording())
		{
			ShareImage.SetActive(true);
			ShareReplay.SetActive(true);
			ShareImageWide.SetActive(false);
		}
		else
		{
			ShareImageWide.SetActive(true);
			
			ShareImage.SetActive(false);
			ShareReplay.SetActive(false);
		}
		
		// The white flash panel fades from alpha 1 to 0 over 0.3 s with QuadEaseIn, while confetti
		// falls only for a new item.
		giftStartTime = Time.time;
		while (Time.time - giftStartTime <= giftFlashTime)
		{
			float t = 1f - GameState.QuadEaseIn(Time.time - giftStartTime, 0f, 1, giftFlashTime);
			
			WinPrizeFlashPanel.GetComponent<Image>().color = new Color(1f, 1f, 1f, t);
			if (!wasUnlockedAlready)
			{
				UpdateConfetti();
			}
			yield return null;
		}
		
		WinPrizeFlashPanel.SetActive(false);
		
		GameState.Instance.StopRecordingCoroutine();
		
		// One more second of confetti plays before the claim and back buttons return.
		giftStartTime = Time.time;
		giftFlashTime = 1f;
		while (Time.time - giftStartTime <= giftFlashTime)
		{
			if (!wasUnlockedAlready)
			{
				UpdateConfetti();
			}
			yield return null;
		}
		
		PrizeClaimedButtons.SetActive(true);
		BackButton.SetActive(true);
	}
	
	/// <summary>
	/// Only restores the two-box layout; the diamonds for the next prize are taken when a box is
	/// opened.
	/// </summary>
	public void WinAgain()
	{
		Init();
	}
	
	public void Play()
	{
		// The ball is checked first. If neither item is set, the screen just closes.
		if (wonItemBall != null)
		{
			GameState.randomBall = false;
			GameState.currentBallId = wonItemBall.id;
			GameState.Instance.UpdateCurrentBallImage();
			GameState.Instance.UpdateCurrentWeather();
		}
		else if (wonItemCharacter != null)
		{
			GameState.randomCharacter = false;
			GameState.currentCharacter = wonItemCharacter.id;
			GameState.Instance.UpdateCurrentCharacterAndEnvironment();
			GameState.Instance.UpdateCurrentWeather();
		}
		GameState.Instance.WinPrizeClose();
	}

	/// <summary>
	/// Builds the pool from the UIConfetti prefab, giving each piece a random sprite from
	/// confetti01 to confetti05 and a height of 100 with width by aspect. Pieces are parented
	/// without keeping world position, start hidden and have sound off.
	/// </summary>
	private void InitConfetti()
	{
		confetti = new GameObject[confettiCount];
		for (int i = 0; i < confettiCount; i++)
		{
			Sprite sprite = Resources.Load<Sprite>(GameState.spritesPath + "confetti0" + UnityEngine.Random.Range(1, 6).ToString());
			
			confetti[i] = Instantiate(Resources.Load(GameState.prefabsPath + "UIConfetti"), Vector3.zero, Quaternion.identity) as GameObject;
			confetti[i].SetActive(false);
			confetti[i].GetComponent<UIDiamondScript>().playSound = false;
			confetti[i].transform.SetParent(confettiHolder.transform, false);
			
			confetti[i].GetComponent<RectTransform>().sizeDelta = new Vector2(100f * (sprite.bounds.size.x/sprite.bounds.size.y), 100f);
			confetti[i].GetComponent<Image>().sprite = sprite;
		}
		
		confettiInited = true;
		lastConfettiTime = Time.time;
		screenSize = GameState.Instance.UIGame.GetComponent<RectTransform>().sizeDelta * 0.9f;
	}
	
	/// <summary>
	/// Each call activates at most the first inactive piece, and only when more than 0.03 s have
	/// passed. Pieces fall through UIDiamondScript and deactivate off-screen, which frees them for
	/// reuse.
	/// </summary>
	private void UpdateConfetti()
	{
		if (Time.time - lastConfettiTime > 0.03f)
		{
			for (int i = 0; i < confettiCount; i++)
			{
				if (!confetti[i].activeSelf)
				{
					// For a 1000x2000 canvas, screenSize is 900x1800, so x lies within ±409 and y
					// between about 1059 and 1385, above the centre.
					confetti[i].GetComponent<RectTransform>().localPosition = new Vector2(UnityEngine.Random.Range(-screenSize.x/2.2f, screenSize.x/2.2f), UnityEngine.Random.Range(screenSize.y/1.7f, screenSize.y/1.3f));
					confetti[i].GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-50f, 50f));
					confetti[i].GetComponent<UIDiamondScript>().speed = UnityEngine.Random.Range(10f, 20f);
					confetti[i].GetComponent<UIDiamondScript>().rotationSpeed = UnityEngine.Random.Range(-500f, 500f);
					
					float initScale = UnityEngine.Random.Range(0.3f, 0.8f);
					confetti[i].transform.localScale = new Vector2(initScale, initScale);
					confetti[i].SetActive(true);
					break;
				}
			}
			// The timer resets even when every piece is busy, so the next spawn waits another 0.03
			// s.
			lastConfettiTime = Time.time;
		}
	}
}
