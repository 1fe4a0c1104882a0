/*
 * Runs the whole game from one controller. Awake loads the item tables, saved progress and
 * localised strings in a fixed order and fills object pools from registered prefabs. Start then
 * shows the intro on a first run or starts a time trial. A game goes through PlayAgain (reset),
 * MoveBasket (a new hoop spot, wind and the next pickup) and EndGame, which waits a frame, records
 * the best score, saves and opens the game over screen. Static fields hold the mode, the
 * selections, the item dictionaries and the strings. SaveBase writes progress to PlayerPrefs and
 * LoadBase reads it back, and every Close handler saves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// The values match StartGame's int argument and the main-menu button order Scene builds: 0 time
/// trial, 1 challenge, 2 practice, 3 trickshot.
/// </summary>
public enum gameState { TimeTrialGame, ChallengeGame, PracticeGame, TrickshotGame }

/// <summary>
/// Parsed by name from column 8 of the balls table, so the table must use these exact names.
/// </summary>
public enum velocityType { Stationary, UpOnly, UpWideSmallPush, UpWideStrongPush, UpSin, DropPush, FallSinSlow }

/// <summary>
/// The scene's single controller: progress and settings, the item tables, the pools, the rules of a
/// game (points, fever, wind, the next pickup, the end) and the handlers of the screens' buttons.
/// </summary>
public class GameState : MonoBehaviour
{
	/// <summary>
	/// One row of the "balls" table. Id 0 is the random entry: ShopClose treats it as "random", and
	/// the unlock counts and random picks skip it.
	/// </summary>
	public class ShopItem {
		public int id;
		public string iap_id;
		public string description;
		public bool unlocked;
		public Vector3 tint;
		public bool particles, gravityOn, rotateOn, scalingOn;
		public velocityType velocityType;
		public float particleBounciness;
	}

	/// <summary>
	/// One row of the "characters" table. Id 0 is treated like the random ball.
	/// </summary>
	public class CharacterItem {
		public int id;
		public string iap_id;
		public string description;
		public bool unlocked;
	}

	/// <summary>
	/// One row of the "environments" table. UnlockEnvironments unlocks it once every ball in
	/// ballsNeededIds is unlocked.
	/// </summary>
	public class EnvItem {
		public int id;
		public string description;
		public bool unlocked;
		public int[] ballsNeededIds;
	}

	/// <summary>
	/// Set in Awake; other scripts reach the controller through it.
	/// </summary>
	public static GameState Instance;
	/// <summary>
	/// Prefixes for Resources.Load paths. prefabsPath + "Ball" gives "Prefabs/Ball", one of the
	/// prefabs Scene registers.
	/// </summary>
	public static string sfxPath = "Sfx/", spritesPath = "Sprites/", prefabsPath = "Prefabs/";
	public static string versionNumber = "1.0.0";
	public static string storeUrl = "https://example.com/store/basketball";
	/// <summary>
	/// Static and read without the instance. Within this class, only StartGame assigns it.
	/// </summary>
	public static gameState currentGameState = gameState.TimeTrialGame;
	public static int currentBallId = 1, currentCharacter = 1, currentEnv = 1;
	public static bool randomBall, randomCharacter;
	public static int currentGameLanguage;
	/// <summary>
	/// Index of the Chinese column. Language 2 reads column 3 of the localisation table and
	/// switches the intro's font.
	/// </summary>
	public static int chineseLanguage = 2;
	public static bool soundOn = true;
	/// <summary>
	/// -1 means none. OnPurchased sets the ball and character ones back to -1.
	/// </summary>
	public static int previousBallIndex = -1, previousCharacterId = -1, previousEnvId = -1;
	/// <summary>
	/// Pool sizes that Awake uses, one pooled object per slot.
	/// </summary>
	public static int ballCount = 10, ballFloatParticlesCount = 30, twinkleStarCount = 10, scoreCount = 8, uiCoinCount = 20;
	public static float canvasWidth = 7.5f;
	/// <summary>
	/// Fever is capped at 3 and counts as active only once it reaches 3.
	/// </summary>
	public static float feverMax = 3;
	/// <summary>
	/// Wind is drawn between -4 and 4 and becomes gravity's x.
	/// </summary>
	public static float maxWindSpeed = 4;
	public static Color basketTimerColor = new Color (1f, 0.84f, 0.3f);
	public static Color buttonPinkDarkColor = new Color (0.86f, 0.22f, 0.45f);
	public static Color buttonPinkMediumColor = new Color (0.93f, 0.45f, 0.62f);
	public static Color buttonPinkLightColor = new Color (1f, 0.7f, 0.8f);
	public static Color cleanGoldLightColor = new Color (1f, 0.88f, 0.35f);
	public static Color cleanGoldDarkColor = new Color (0.6f, 0.4f, 0.05f);
	public static Color blackFontColor = new Color (0.1f, 0.1f, 0.1f);
	public static Color goldLightColor = new Color (1f, 0.92f, 0.55f);
	public static Color goldDarkColor = new Color (0.85f, 0.62f, 0.12f);
	public static Color skinColor1 = new Color (1f, 0.87f, 0.77f);
	public static Color skinColor2 = new Color (0.94f, 0.76f, 0.6f);
	public static Color skinColor3 = new Color (0.82f, 0.62f, 0.45f);
	public static Color skinColor4 = new Color (0.65f, 0.45f, 0.3f);
	public static Color skinColor5 = new Color (0.48f, 0.32f, 0.2f);
	public static Color skinColor6 = new Color (0.32f, 0.21f, 0.14f);
	public static Dictionary<int, ShopItem> shopItems;
	public static Dictionary<int, CharacterItem> characterItems;
	public static Dictionary<int, EnvItem> envItems;
	/// <summary>
	/// Text in the current language, keyed by the table's first column, such as "42" or "ball07".
	/// </summary>
	static Dictionary<string, string> localisedStrings;

	// scene
	public PlayerScript player;
	public MainCameraScript mainCamera;
	public ShopScript shop;
	public CharactersScript characters;
	public AlbumScript album;
	public SettingsScript settings;
	public FreeGiftScript freeGift;
	public WinPrizeScript winPrize;
	public GameOverScript gameOver;
	public PauseScript pause;
	public GameIntroScript gameIntro;
	public UIMainMenuScript mainMenu;
	public LevelScript[] levels;
	public SpriteRenderer environmentBackground;
	public Transform floor;
	public GameObject ballContainer;
	public GameObject UIGame, UITutorial, GameOverPanel, pauseButton, pauseButtonText, IngameBallImage, backgroundOverlay;
	public GameObject DiamondWrapper, DiamondText, CupsText;
	public GameObject cleanShotBg, cleanShotText, FeverBg, FeverText, LastShotBg, LastShotText, WindBg, WindText, WindArrows;
	public Material normalSprite, grayscaleSprite, normalSkinSprite, grayscaleSkinSprite;
	public RenderTexture inGamescreenshotRenderTexture;
	public LayerMask ballLayer;
	/// <summary>
	/// The single source that every sound plays through.
	/// </summary>
	AudioSource audioSource;

	// pools
	public GameObject[] balls;
	/// <summary>
	/// Pools made in Awake. A pooled object is free while it is inactive.
	/// </summary>
	public BallFloatParticle[] ballFloatParticles;
	public TwinkleStarScript[] twinkleStars;
	public GameObject[] scores;
	public GameObject[] uiCoins;

	// progress, saved
	public int totalCoins, totalGamesPlayed, totalGiftsClaimed, cups;
	/// <summary>
	/// Saved progress, written by SaveBase.
	/// </summary>
	public float totalPlayTime;
	/// <summary>
	/// -10000 means no best yet. Program.Show prints "-", MoveBasket places no cup, and RecordBest
	/// does not announce a new best.
	/// </summary>
	public int bestScoreTimeTrial = -10000, bestScoreChallenge = -10000;
	public bool firstRun = true, firstShop = true, firstFreeGift = true, firstWinPrize = true;
	public bool piggyBankUnlocked, recordingOn = true, rateUsPressed;
	public int skinColor = 3;
	public int adsCounter, winPrizeCounter, winPrizeNeededCounter, freeGiftCounter, ballIAPCounter, piggyIAPCounter, rateUsCounter;
	public int lastNewBall, lastNewCharacter, lastWonPrizeIndex1, lastWonPrizeIndex2, lastWonPrizeIndex3, lastWonPrizeId1Character;
	public DateTime unbiasedTimerEndTimestamp;

	// state
	public int currentPoints, currentBallCount, undecidedBallCount;
	/// <summary>
	/// Per-game state, reset by PlayAgain.
	/// </summary>
	public float fever;
	public bool feverActive;
	public float windSpeed;
	public bool followBall;
	public int lastFollowBallShot;
	public bool basketMoving, cupPlaced;
	public int trickshotLevel;
	public bool newBestScore, showNewBestScore;
	public bool gameOverOn, gameIntroOn, pauseOn, shopOn, charactersOn, albumOn, settingsOn, freeGiftOn, winPrizeOn, tutorialOn;
	/// <summary>
	/// ignoreShoot is cleared in every LateUpdate. ignoreShootWind holds only while the wind banner
	/// shows.
	/// </summary>
	public bool ignoreShoot, ignoreShootWind;
	public bool canRecord, recordingReady, billerReady, adClaimed;
	public bool screenshotReady, slowmoScreenshotReady;
	public bool newEnvUnlocked;
	public int newEnvId;
	public int shopItemsUnlocked, characterItemsUnlocked, envItemsUnlocked;
	public int ballIAPId, lastFreeGiftTimeShown = -1;
	/// <summary>
	/// currentTimeScale is restored by PlayAgain and Home; Pause stores the running scale in
	/// savedTimeScale.
	/// </summary>
	public float currentTimeScale = 1, savedTimeScale = 1;
	/// <summary>
	/// -100 lets the 12-second diamond rule pass from the first basket move, since Time.time + 100
	/// is at least 12.
	/// </summary>
	public float lastDiamondPickupTime = -100, lastChainSoundTime, lastUICoinSoundTime;
	public int lastCrowdSfx, lastClapSfx, lastSmallCrowdSfx;
	public IEnumerator earnCoinsCoroutine;

	#region start
	/// <summary>
	/// Order matters here. Items must exist before LoadBase marks saved unlocks, strings before the
	/// item names, and the counts come after both. LoadBase also uses the skin materials and
	/// InitLocalisationStrings uses the intro screen, so both must be wired before Awake.
	/// </summary>
	void Awake () {
		Instance = this;
		audioSource = GetComponent<AudioSource> ();
		LoadItems ();
		LoadBase ();
		InitLocalisationStrings ();
		InitShopNames ();
		InitCharacterNames ();
		InitEnvNames ();
		CountUnlockedShopItems ();
		CountUnlockedCharacterItems ();
		CountUnlockedEnvItems ();
		canRecord = Everyplay.IsRecordingSupported ();
		billerReady = Unibiller.Initialise ();
		//
		balls = new GameObject[ballCount];
		// Pools fill from the registered prefabs, and world objects go under ballContainer.
		for (int i = 0; i < ballCount; i++) {
			balls [i] = Pooled ("Ball", ballContainer.transform);
		}
		ballFloatParticles = new BallFloatParticle[ballFloatParticlesCount];
		for (int i = 0; i < ballFloatParticlesCount; i++) {
			ballFloatParticles [i] = Pooled ("BallFloatParticle", ballContainer.transform).GetComponent<BallFloatParticle> ();
		}
		twinkleStars = new TwinkleStarScript[twinkleStarCount];
		for (int i = 0; i < twinkleStarCount; i++) {
			twinkleStars [i] = Pooled ("TwinkleStar", ballContainer.transform).GetComponent<TwinkleStarScript> ();
		}
		scores = new GameObject[scoreCount];
		for (int i = 0; i < scoreCount; i++) {
			scores [i] = Pooled ("Score", ballContainer.transform);
		}
		uiCoins = new GameObject[uiCoinCount];
		for (int i = 0; i < uiCoinCount; i++) {
			// UI coins live under UIGame so they draw on the canvas. EarnCoins moves them to
			// whatever holder it is given.
			uiCoins [i] = Pooled ("UICoin", UIGame.transform);
		}
	}

	/// <summary>
	/// Loads the prefab under Prefabs/, makes an instance, parents it while keeping its local
	/// position, and leaves it inactive until it is taken.
	/// </summary>
	GameObject Pooled (string _prefab, Transform _parent) {
		GameObject pooled = Instantiate (Resources.Load (prefabsPath + _prefab), Vector3.zero, Quaternion.identity) as GameObject;
		pooled.transform.SetParent (_parent, false);
		pooled.SetActive (false);
		return pooled;
	}

	/// <summary>
	/// The images and the cups text are set without the cup sound. A first run shows the intro; any
	/// later run starts a time trial at once.
	/// </summary>
	void Start () {
		UpdateCurrentBallImage ();
		UpdateCurrentCharacterAndEnvironment ();
		UpdateCups (false);
		if (firstRun) {
			GameIntro (true);
		} else {
			StartGame ((int)gameState.TimeTrialGame);
		}
	}

	void Update () {
		// Play time counts only while a game runs and is neither paused nor over.
		if (player.levelStarted && !player.levelEnded && !gameOverOn && !pauseOn) {
			totalPlayTime += Time.deltaTime;
		}
	}

	void LateUpdate () {
		// Cleared at the end of every frame, so a button press blocks a shot only in the frame it
		// happens.
		ignoreShoot = false;
	}

	/// <summary>Going to the background keeps what this game has gathered.</summary>
	void OnApplicationPause (bool _paused) {
		// Saves only when going to the background, not when coming back.
		if (_paused) {
			SaveBase ();
		}
	}
	#endregion

	#region data
	static List<string[]> ReadTable (string _name) {
		string[] lines = Resources.Load<TextAsset> (_name).text.Replace ("\r", string.Empty).Split ('\n');
		List<string[]> rows = new List<string[]> ();
		for (int i = 1; i < lines.Length; i++) {
			if (lines [i].Length > 0) {
				rows.Add (lines [i].Split ('\t'));
			}
		}
		return rows;
	}

	/// <summary>
	/// The invariant culture reads "0.5" the same way under any locale.
	/// </summary>
	static float ParseFloat (string _value) {
		return float.Parse (_value, CultureInfo.InvariantCulture);
	}

	void LoadItems () {
		shopItems = new Dictionary<int, ShopItem> ();
		foreach (string[] row in ReadTable ("balls")) {
			// Column 3 holds the tint as "r,g,b", so "1,0.5,0" gives (1, 0.5, 0). The flags in
			// columns 2 and 4 to 7 are true only for "1".
			string[] tint = row [3].Split (',');
			// A repeated id replaces the earlier row.
			shopItems [int.Parse (row [0])] = new ShopItem {
				id = int.Parse (row [0]), iap_id = row [1], unlocked = row [2] == "1",
				tint = new Vector3 (ParseFloat (tint [0]), ParseFloat (tint [1]), ParseFloat (tint [2])),
				particles = row [4] == "1", gravityOn = row [5] == "1", rotateOn = row [6] == "1", scalingOn = row [7] == "1",
				velocityType = (velocityType)Enum.Parse (typeof(velocityType), row [8]), particleBounciness = ParseFloat (row [9])
			};
		}
		characterItems = new Dictionary<int, CharacterItem> ();
		foreach (string[] row in ReadTable ("characters")) {
			characterItems [int.Parse (row [0])] = new CharacterItem { id = int.Parse (row [0]), iap_id = row [1], unlocked = row [2] == "1" };
		}
		envItems = new Dictionary<int, EnvItem> ();
		foreach (string[] row in ReadTable ("environments")) {
			// Column 2 is a comma list of ball ids; "2,3,4" means balls 2, 3 and 4 are needed.
			envItems [int.Parse (row [0])] = new EnvItem { id = int.Parse (row [0]), unlocked = row [1] == "1", ballsNeededIds = row [2].Split (',').Select (int.Parse).ToArray () };
		}
	}

	/// <summary>
	/// Joins ids with commas, such as "1,4,7". An empty set gives an empty string.
	/// </summary>
	static string SavedIds (IEnumerable<int> _ids) {
		return string.Join (",", _ids.Select (id => id.ToString ()).ToArray ());
	}

	/// <summary>
	/// The reverse of SavedIds. A missing key reads as an empty string and so gives no ids.
	/// </summary>
	static IEnumerable<int> LoadIds (string _key) {
		return PlayerPrefs.GetString (_key).Split (new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select (int.Parse);
	}

	/// <summary>
	/// Each value falls back to its default when the key was never saved. Flags read 1 as true, so
	/// a fresh install starts with firstRun true and sound on.
	/// </summary>
	void LoadBase () {
		totalCoins = PlayerPrefs.GetInt ("totalCoins", 0);
		totalPlayTime = PlayerPrefs.GetFloat ("totalPlayTime", 0);
		totalGamesPlayed = PlayerPrefs.GetInt ("totalGamesPlayed", 0);
		totalGiftsClaimed = PlayerPrefs.GetInt ("totalGiftsClaimed", 0);
		cups = PlayerPrefs.GetInt ("cups", 0);
		bestScoreTimeTrial = PlayerPrefs.GetInt ("bestScoreTimeTrial", -10000);
		bestScoreChallenge = PlayerPrefs.GetInt ("bestScoreChallenge", -10000);
		firstRun = PlayerPrefs.GetInt ("firstRun", 1) == 1;
		firstShop = PlayerPrefs.GetInt ("firstShop", 1) == 1;
		firstFreeGift = PlayerPrefs.GetInt ("firstFreeGift", 1) == 1;
		firstWinPrize = PlayerPrefs.GetInt ("firstWinPrize", 1) == 1;
		piggyBankUnlocked = PlayerPrefs.GetInt ("piggyBankUnlocked", 0) == 1;
		rateUsPressed = PlayerPrefs.GetInt ("rateUsPressed", 0) == 1;
		recordingOn = PlayerPrefs.GetInt ("recordingOn", 1) == 1;
		soundOn = PlayerPrefs.GetInt ("soundOn", 1) == 1;
		currentGameLanguage = PlayerPrefs.GetInt ("currentGameLanguage", 0);
		skinColor = PlayerPrefs.GetInt ("skinColor", 3);
		currentBallId = PlayerPrefs.GetInt ("currentBallId", 1);
		currentCharacter = PlayerPrefs.GetInt ("currentCharacter", 1);
		currentEnv = PlayerPrefs.GetInt ("currentEnv", 1);
		randomBall = PlayerPrefs.GetInt ("randomBall", 0) == 1;
		randomCharacter = PlayerPrefs.GetInt ("randomCharacter", 0) == 1;
		adsCounter = PlayerPrefs.GetInt ("adsCounter", 0);
		winPrizeCounter = PlayerPrefs.GetInt ("winPrizeCounter", 0);
		winPrizeNeededCounter = PlayerPrefs.GetInt ("winPrizeNeededCounter", 0);
		freeGiftCounter = PlayerPrefs.GetInt ("freeGiftCounter", 0);
		ballIAPCounter = PlayerPrefs.GetInt ("ballIAPCounter", 0);
		piggyIAPCounter = PlayerPrefs.GetInt ("piggyIAPCounter", 0);
		rateUsCounter = PlayerPrefs.GetInt ("rateUsCounter", 0);
		lastNewBall = PlayerPrefs.GetInt ("lastNewBall", 0);
		lastNewCharacter = PlayerPrefs.GetInt ("lastNewCharacter", 0);
		// Stored as ticks in text. With nothing saved, it starts at the current time from
		// UnbiasedTime.
		unbiasedTimerEndTimestamp = new DateTime (long.Parse (PlayerPrefs.GetString ("unbiasedTimerEndTimestamp", UnbiasedTime.Instance.Now ().Ticks.ToString ())));
		// Saved unlocks are only added to those the tables already mark unlocked.
		foreach (int id in LoadIds ("unlockedBalls")) {
			shopItems [id].unlocked = true;
		}
		foreach (int id in LoadIds ("unlockedCharacters")) {
			characterItems [id].unlocked = true;
		}
		foreach (int id in LoadIds ("unlockedEnvironments")) {
			envItems [id].unlocked = true;
		}
		// Both skin materials take the saved skin colour.
		normalSkinSprite.SetColor ("_Color1out", SkinColor (skinColor));
		grayscaleSkinSprite.SetColor ("_Color1out", SkinColor (skinColor));
	}

	/// <summary>The skin colour a skin button id picks, as CharactersScript.SkinButtonPressed maps it.</summary>
	static Color SkinColor (int _id) {
		// Ids 1, 2 and 3 map to skinColor3, skinColor2 and skinColor1, while 4 to 6 map to the
		// colour of the same number. Ids are clamped, so 0 acts as 1. The default skinColor of 3
		// gives skinColor1.
		Color[] colors = { skinColor3, skinColor2, skinColor1, skinColor4, skinColor5, skinColor6 };
		return colors [Mathf.Clamp (_id, 1, 6) - 1];
	}

	/// <summary>
	/// Writes the same keys LoadBase reads, then PlayerPrefs.Save writes them out at once.
	/// </summary>
	public void SaveBase () {
		PlayerPrefs.SetInt ("totalCoins", totalCoins);
		PlayerPrefs.SetFloat ("totalPlayTime", totalPlayTime);
		PlayerPrefs.SetInt ("totalGamesPlayed", totalGamesPlayed);
		PlayerPrefs.SetInt ("totalGiftsClaimed", totalGiftsClaimed);
		PlayerPrefs.SetInt ("cups", cups);
		PlayerPrefs.SetInt ("bestScoreTimeTrial", bestScoreTimeTrial);
		PlayerPrefs.SetInt ("bestScoreChallenge", bestScoreChallenge);
		PlayerPrefs.SetInt ("firstRun", firstRun ? 1 : 0);
		PlayerPrefs.SetInt ("firstShop", firstShop ? 1 : 0);
		PlayerPrefs.SetInt ("firstFreeGift", firstFreeGift ? 1 : 0);
		PlayerPrefs.SetInt ("firstWinPrize", firstWinPrize ? 1 : 0);
		PlayerPrefs.SetInt ("piggyBankUnlocked", piggyBankUnlocked ? 1 : 0);
		PlayerPrefs.SetInt ("rateUsPressed", rateUsPressed ? 1 : 0);
		PlayerPrefs.SetInt ("recordingOn", recordingOn ? 1 : 0);
		PlayerPrefs.SetInt ("soundOn", soundOn ? 1 : 0);
		PlayerPrefs.SetInt ("currentGameLanguage", currentGameLanguage);
		PlayerPrefs.SetInt ("skinColor", skinColor);
		PlayerPrefs.SetInt ("currentBallId", currentBallId);
		PlayerPrefs.SetInt ("currentCharacter", currentCharacter);
		PlayerPrefs.SetInt ("currentEnv", currentEnv);
		PlayerPrefs.SetInt ("randomBall", randomBall ? 1 : 0);
		PlayerPrefs.SetInt ("randomCharacter", randomCharacter ? 1 : 0);
		PlayerPrefs.SetInt ("adsCounter", adsCounter);
		PlayerPrefs.SetInt ("winPrizeCounter", winPrizeCounter);
		PlayerPrefs.SetInt ("winPrizeNeededCounter", winPrizeNeededCounter);
		PlayerPrefs.SetInt ("freeGiftCounter", freeGiftCounter);
		PlayerPrefs.SetInt ("ballIAPCounter", ballIAPCounter);
		PlayerPrefs.SetInt ("piggyIAPCounter", piggyIAPCounter);
		PlayerPrefs.SetInt ("rateUsCounter", rateUsCounter);
		PlayerPrefs.SetInt ("lastNewBall", lastNewBall);
		PlayerPrefs.SetInt ("lastNewCharacter", lastNewCharacter);
		PlayerPrefs.SetString ("unbiasedTimerEndTimestamp", unbiasedTimerEndTimestamp.Ticks.ToString ());
		// Lists unlocked ids, id 0 included when it exists and is unlocked.
		PlayerPrefs.SetString ("unlockedBalls", SavedIds (shopItems.Values.Where (item => item.unlocked).Select (item => item.id)));
		PlayerPrefs.SetString ("unlockedCharacters", SavedIds (characterItems.Values.Where (item => item.unlocked).Select (item => item.id)));
		PlayerPrefs.SetString ("unlockedEnvironments", SavedIds (envItems.Values.Where (item => item.unlocked).Select (item => item.id)));
		PlayerPrefs.Save ();
	}
	#endregion

	#region localisation
	/// <summary>
	/// The key is the number as text, so id 42 looks up "42".
	/// </summary>
	public static string GetLocalisedString (int _id) {
		return localisedStrings [_id.ToString ()];
	}

	public void InitLocalisationStrings () {
		localisedStrings = new Dictionary<string, string> ();
		foreach (string[] row in ReadTable ("localisation")) {
			// Reads column currentGameLanguage + 1, so language 0 takes column 1. A change of
			// language needs this and the three Init…Names calls to run again.
			localisedStrings [row [0]] = row [currentGameLanguage + 1];
		}
		// The intro switches its font for Chinese.
		gameIntro.FontChanged (currentGameLanguage == chineseLanguage);
	}

	public void InitShopNames () {
		foreach (ShopItem item in shopItems.Values) {
			// Names are keyed on "ball" plus the two-digit id: id 7 reads "ball07" and id 12 reads
			// "ball12".
			item.description = localisedStrings ["ball" + item.id.ToString ("D2")];
		}
	}

	public void InitCharacterNames () {
		foreach (CharacterItem item in characterItems.Values) {
			item.description = localisedStrings ["character" + item.id.ToString ("D2")];
		}
	}

	public void InitEnvNames () {
		foreach (EnvItem item in envItems.Values) {
			item.description = localisedStrings ["env" + item.id.ToString ("D2")];
		}
	}
	#endregion

	#region items
	public ShopItem getShopItemById (int _id) {
		return shopItems [_id];
	}

	public void CountUnlockedShopItems () {
		// Id 0 is left out of the count.
		shopItemsUnlocked = shopItems.Values.Count (item => item.id > 0 && item.unlocked);
	}

	public void CountUnlockedCharacterItems () {
		characterItemsUnlocked = characterItems.Values.Count (item => item.id > 0 && item.unlocked);
	}

	public void CountUnlockedEnvItems () {
		envItemsUnlocked = envItems.Values.Count (item => item.id > 0 && item.unlocked);
	}

	/// <summary>Unlocks every environment whose five balls are all unlocked.</summary>
	public void UnlockEnvironments () {
		// When several environments unlock at once, newEnvId keeps the last one in dictionary
		// order.
		foreach (EnvItem env in envItems.Values) {
			if (!env.unlocked && env.ballsNeededIds.All (id => shopItems [id].unlocked)) {
				env.unlocked = true;
				newEnvUnlocked = true;
				newEnvId = env.id;
			}
		}
		CountUnlockedEnvItems ();
	}

	static int RandomOf (IEnumerable<int> _ids) {
		int[] ids = _ids.ToArray ();
		// Random.Range with ints excludes its upper end, so every index from 0 to Length - 1 can
		// come up. An empty set gives -1.
		return ids.Length > 0 ? ids [UnityEngine.Random.Range (0, ids.Length)] : -1;
	}

	static int RandomUnlockedBall () {
		return RandomOf (shopItems.Values.Where (item => item.id > 0 && item.unlocked).Select (item => item.id));
	}

	static int RandomUnlockedCharacter () {
		return RandomOf (characterItems.Values.Where (item => item.id > 0 && item.unlocked).Select (item => item.id));
	}

	public int PickRandomLockedBallIndex () {
		// Candidates are ids 2 to 75, so ball 1 and the random entry are not offered.
		return RandomOf (shopItems.Values.Where (item => item.id >= 2 && item.id <= 75 && !item.unlocked).Select (item => item.id));
	}

	public int PickRandomLockedCharacter () {
		// Only characters 3 to 10 are candidates.
		return RandomOf (characterItems.Values.Where (item => item.id >= 3 && item.id <= 10 && !item.unlocked).Select (item => item.id));
	}

	/// <summary>A locked ball the store sells, for the game over screen's offer (-1 when none).</summary>
	public int PickRandomLockedBallId () {
		// Only balls whose store product is available to buy count.
		return RandomOf (shopItems.Values.Where (item => item.id > 0 && !item.unlocked && Unibiller.GetPurchasableItemById (item.iap_id).AvailableToPurchase).Select (item => item.id));
	}

	public void UpdateCurrentBallImage () {
		// The sprite is named "ball" plus the two-digit id, like the localisation keys.
		IngameBallImage.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> (spritesPath + "ball" + currentBallId.ToString ("D2"));
		gameOver.UpdateBallImage ();
	}

	public void UpdateCurrentCharacterAndEnvironment () {
		// Loads every sprite of the character sheet and shows the first at once.
		player.sprites = Resources.LoadAll<Sprite> (spritesPath + "character" + currentCharacter.ToString ("D2"));
		player.GetComponent<SpriteRenderer> ().sprite = player.sprites [0];
		environmentBackground.sprite = Resources.Load<Sprite> (spritesPath + "env" + currentEnv.ToString ("D2"));
	}

	/// <summary>A new game and a new prize start in calm weather.</summary>
	public void UpdateCurrentWeather () {
		// Keeps gravity's y and drops the sideways part that wind added.
		windSpeed = 0;
		Physics2D.gravity = new Vector2 (0, Physics2D.gravity.y);
	}
	#endregion

	#region game
	/// <summary>
	/// The easings take elapsed _t over duration _d, a start _b and a change _c. QuadEaseOut (0.25,
	/// 0, 1, 0.5) turns t into 0.5 and gives -0.5 × -1.5 = 0.75, three quarters of the way at half
	/// time.
	/// </summary>
	public static float QuadEaseIn (float _t, float _b, float _c, float _d) {
		_t /= _d;
		return _c * _t * _t + _b;
	}

	public static float QuadEaseOut (float _t, float _b, float _c, float _d) {
		_t /= _d;
		return -_c * _t * (_t - 2) + _b;
	}

	public static float CubicEaseIn (float _t, float _b, float _c, float _d) {
		_t /= _d;
		return _c * _t * _t * _t + _b;
	}

	/// <summary>
	/// -1 is the event system's id for the mouse pointer.
	/// </summary>
	public static bool IsPointerOverGameObject (int _id = -1) {
		return EventSystem.current.IsPointerOverGameObject (_id);
	}

	/// <summary>
	/// All sounds share one source, so _position is not used and the pitch set here stays for later
	/// one-shots. With sound off, nothing plays.
	/// </summary>
	public void PlayClipAtPoint (AudioClip _clip, Vector3 _position, float _pitch = 1, float _volume = 1) {
		if (soundOn) {
			audioSource.pitch = _pitch;
			audioSource.PlayOneShot (_clip, _volume);
		}
	}

	/// <summary>A button's down or up sound; the press is not a shot.</summary>
	public void PlayButton (bool _up = false) {
		// The sound is loaded on each press, and the press also blocks shooting in this frame.
		PlayClipAtPoint (Resources.Load (sfxPath + (_up ? "button-up" : "button-down")) as AudioClip, transform.position);
		ignoreShoot = true;
	}

	public void IncreaseCurrentPoints (int _points) {
		currentPoints += _points;
	}

	public void IncreaseFever (float _value) {
		// A fever of 2.5 plus 1 gives 3 after the cap, and feverActive turns true.
		fever = Mathf.Min (fever + _value, feverMax);
		feverActive = fever >= feverMax;
	}

	public void SetFever (float _value) {
		// Sets the value without a cap; SetFever (0) clears fever and its active state.
		fever = _value;
		feverActive = fever >= feverMax;
	}

	public void ShowScore (int _score, string _text, Vector3 _position) {
		// Takes the first inactive score object. With all eight showing, the score is not
		// displayed.
		foreach (GameObject score in scores) {
			if (!score.activeSelf) {
				score.transform.position = _position;
				score.GetComponent<Text> ().text = _text;
				score.GetComponent<ScoreScript> ().Init (_score);
				score.SetActive (true);
				return;
			}
		}
	}

	/// <summary>
	/// Shows the parts, waits _duration seconds at the current time scale, then hides them.
	/// </summary>
	IEnumerator ShowBanner (float _duration, params GameObject[] _parts) {
		foreach (GameObject part in _parts) {
			part.SetActive (true);
		}
		yield return new WaitForSeconds (_duration);
		foreach (GameObject part in _parts) {
			part.SetActive (false);
		}
	}

	public void StartCleanShotCoroutine (bool _feverStarted) {
		StartCoroutine (ShowBanner (1f, cleanShotBg, cleanShotText));
		if (_feverStarted) {
			StartCoroutine (ShowBanner (1f, FeverBg, FeverText));
		}
	}

	public void StartLastShotCoroutine () {
		StartCoroutine (ShowBanner (1f, LastShotBg, LastShotText));
	}

	public void StartMissedShotCoroutine () {
		PlayClipAtPoint (Resources.Load (sfxPath + "miss") as AudioClip, player.transform.position, 1, 0.6f);
		// Plays the miss sound at 60 % volume and shakes the main camera.
		mainCamera.Shake (15, 0.15f, 0.3f);
	}

	IEnumerator ShowWind () {
		// Shots are blocked while the wind banner shows. The arrows face the wind by setting their
		// x scale to the sign of windSpeed, so a wind of -2 gives -1.
		ignoreShootWind = true;
		WindArrows.transform.localScale = new Vector3 (Mathf.Sign (windSpeed), 1, 1);
		yield return StartCoroutine (ShowBanner (1f, WindBg, WindText, WindArrows));
		ignoreShootWind = false;
	}

	/// <summary>
	/// The hinge and the springs hold world anchors, so they move together with the basket: the
	/// hinge by its local anchor, the springs 3 above and 3 below the centre. The pole sits at a
	/// fixed offset from the centre.
	/// </summary>
	void PlaceBasket (Vector2 _center) {
		GameObject basket = player.basket;
		basket.transform.position = _center;
		basket.GetComponent<HingeJoint2D> ().connectedAnchor = _center + basket.GetComponent<HingeJoint2D> ().anchor;
		basket.GetComponent<BasketScript> ().spring1.connectedAnchor = _center + new Vector2 (0, 3);
		basket.GetComponent<BasketScript> ().spring2.connectedAnchor = _center + new Vector2 (0, -3);
		player.basketPole.transform.position = _center + new Vector2 (2.65f, -11.2f);
		basket.GetComponent<BasketScript> ().UpdateShadow ();
	}

	/// <summary>
	/// Moves the basket to the target (zero: a new random spot, or the next level in a trickshot game), then
	/// places the next pickup on the ball's path: a letter, a cup or a diamond.
	/// </summary>
	public IEnumerator MoveBasket (Vector2 _target, bool _instant = false) {
		// basketMoving stays true for the whole move.
		basketMoving = true;
		// A zero target means none was given. A trickshot game steps to the next level (0, 1, 2,
		// then 0 again), and other modes draw x in 2.5 to 4 and y in -1 to 3.
		if (_target == Vector2.zero && currentGameState == gameState.TrickshotGame) {
			levels [trickshotLevel].gameObject.SetActive (false);
			trickshotLevel = (trickshotLevel + 1) % levels.Length;
			levels [trickshotLevel].gameObject.SetActive (true);
			_target = levels [trickshotLevel].basketPos.position;
		} else if (_target == Vector2.zero) {
			_target = new Vector2 (UnityEngine.Random.Range (2.5f, 4f), UnityEngine.Random.Range (-1f, 3f));
		}
		Vector2 start = player.basket.transform.position;
		// The move eases over 0.5 s. An instant move has duration 0, skips the loop and lands
		// straight away.
		float duration = _instant ? 0 : 0.5f;
		float startTime = Time.time;
		while (Time.time - startTime < duration) {
			PlaceBasket (Vector2.Lerp (start, _target, QuadEaseOut (Time.time - startTime, 0, 1, duration)));
			yield return null;
		}
		PlaceBasket (_target);
		basketMoving = false;
		//
		if (currentGameState == gameState.TimeTrialGame && currentPoints >= 10 && !_instant) {
			// Wind comes only in a time trial at 10 points or more, and not after an instant move.
			windSpeed = UnityEngine.Random.Range (-maxWindSpeed, maxWindSpeed);
			Physics2D.gravity = new Vector2 (windSpeed, Physics2D.gravity.y);
			StartCoroutine (ShowWind ());
		}
		//
		LetterScript pickup = player.coin.GetComponent<LetterScript> ();
		// The first letter not yet collected, or -1 when all are.
		int nextLetter = Array.IndexOf (player.letterUnlocked, false);
		// Pickups are chosen in priority order: letter, cup, diamond, none. pickup.letter holds a
		// letter index of 0 or more, -1 for the cup, -2 for a diamond and -3 for a red diamond.
		if (currentGameState == gameState.ChallengeGame && currentPoints >= player.nextLetterScore && nextLetter >= 0) {
			pickup.letter = nextLetter;
			pickup.GetComponent<SpriteRenderer> ().sprite = player.wordSprites [nextLetter];
			// The next letter comes 3 or 4 points later, since the int range excludes 5.
			player.nextLetterScore = currentPoints + UnityEngine.Random.Range (3, 5);
		} else if (currentGameState == gameState.TimeTrialGame && !cupPlaced && bestScoreTimeTrial > -10000 && currentPoints > bestScoreTimeTrial) {
			// Placed at most once per game, and only when an earlier best exists and the current
			// points beat it.
			cupPlaced = true;
			pickup.letter = -1;
			pickup.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> (spritesPath + "cup");
		} else if (Time.time - lastDiamondPickupTime >= 12 && totalGamesPlayed > 1 && UnityEngine.Random.value > 0.5f) {
			// A diamond needs at least 12 s since the last diamond pickup, more than one game
			// played and a 50 % chance. With the piggy bank, 30 % of diamonds are red.
			pickup.letter = piggyBankUnlocked && UnityEngine.Random.value > 0.7f ? -3 : -2;
			pickup.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> (spritesPath + "diamond-letter" + (pickup.letter == -2 ? string.Empty : "-red"));
		} else {
			// No pickup this time, so it is hidden and the coroutine ends.
			player.coin.SetActive (false);
			yield break;
		}
		// Waits while the player places the pickup relative to the basket.
		yield return StartCoroutine (player.PlaceCoinDelayed (player.basket));
	}

	public void DiamondPickedUp (int _count) {
		totalCoins += _count;
		// Restarts the 12-second gap that MoveBasket checks.
		lastDiamondPickupTime = Time.time;
	}

	public void CupPickedUp () {
		cups++;
		UpdateCups (true);
	}

	public void UpdateCups (bool _animate) {
		// The sound plays only for a pickup, not on Start's refresh.
		CupsText.GetComponent<Text> ().text = cups.ToString ();
		if (_animate) {
			PlayClipAtPoint (Resources.Load (sfxPath + "cup") as AudioClip, transform.position);
		}
	}

	void RecordBest (ref int _best) {
		// Only strictly higher points count. With no best (-10000) and 5 points, the best becomes
		// 5 without a new-best screen; 7 points in the next game then shows one.
		newBestScore = currentPoints > _best;
		showNewBestScore = newBestScore && _best > -10000;
		if (newBestScore) {
			_best = currentPoints;
		}
	}

	/// <summary>Ends the game once: best score, replay, save, and the game over screen.</summary>
	public void EndGame () {
		// Calls after the first are ignored until PlayAgain clears gameOverOn. Home sets it too,
		// so a game left for the menu does not reach the game over screen.
		if (gameOverOn) {
			return;
		}
		gameOverOn = true;
		player.levelEnded = true;
		StartCoroutine (ShowGameOver ());
	}

	IEnumerator ShowGameOver () {
		// the ball that ended the game counts its points first
		yield return null;
		// Only time trial and challenge keep a best score.
		if (currentGameState == gameState.TimeTrialGame) {
			RecordBest (ref bestScoreTimeTrial);
		} else if (currentGameState == gameState.ChallengeGame) {
			RecordBest (ref bestScoreChallenge);
		}
		// Saved after the best is recorded, so the new best persists.
		SaveBase ();
		GameOverPanel.SetActive (true);
		pauseButton.SetActive (false);
		gameOver.gameObject.SetActive (true);
		if (showNewBestScore) {
			gameOver.NewBestScore ();
		} else {
			gameOver.Init (true);
		}
		StopRecordingCoroutine ();
	}

	/// <summary>A new game in the current mode.</summary>
	public void PlayAgain () {
		// The press that starts the game is not a shot. All per-game state is reset before
		// player.Init, and a random ball or character is drawn again for each game.
		ignoreShoot = true;
		gameOverOn = false;
		pauseOn = false;
		Time.timeScale = currentTimeScale;
		gameOver.gameObject.SetActive (false);
		pause.gameObject.SetActive (false);
		mainMenu.gameObject.SetActive (false);
		GameOverPanel.SetActive (false);
		DiamondWrapper.SetActive (false);
		pauseButton.SetActive (true);
		pauseButtonText.GetComponent<Text> ().text = "II";
		foreach (GameObject ball in balls) {
			ball.SetActive (false);
		}
		currentBallCount = 0;
		undecidedBallCount = 0;
		currentPoints = 0;
		followBall = false;
		lastFollowBallShot = 0;
		newBestScore = false;
		showNewBestScore = false;
		cupPlaced = false;
		adClaimed = false;
		SetFever (0);
		UpdateCurrentWeather ();
		if (randomBall) {
			currentBallId = RandomUnlockedBall ();
		}
		if (randomCharacter) {
			currentCharacter = RandomUnlockedCharacter ();
		}
		UpdateCurrentBallImage ();
		UpdateCurrentCharacterAndEnvironment ();
		player.pointsMainText.SetActive (true);
		player.pointsMainTextBg.SetActive (true);
		player.pointsText.SetActive (true);
		player.Init ();
		foreach (LevelScript level in levels) {
			level.gameObject.SetActive (false);
		}
		// A trickshot game starts from level 0.
		if (currentGameState == gameState.TrickshotGame) {
			trickshotLevel = 0;
			levels [0].gameObject.SetActive (true);
			levels [0].Init ();
		}
	}

	/// <summary>
	/// Closing the intro starts a time trial with the tutorial over it, the panel shown and the
	/// pause button hidden.
	/// </summary>
	public void GameIntro (bool _on) {
		gameIntroOn = _on;
		gameIntro.gameObject.SetActive (_on);
		if (_on) {
			pauseButton.SetActive (false);
			gameIntro.Run ();
		} else {
			StartGame ((int)gameState.TimeTrialGame);
			tutorialOn = true;
			UITutorial.SetActive (true);
			GameOverPanel.SetActive (true);
			pauseButton.SetActive (false);
			SaveBase ();
		}
	}

	/// <summary>Renders the camera into the in-game screenshot after the delay.</summary>
	public IEnumerator CaptureScreenshotToRenderTexture (float _delay, Camera _camera, bool _setReady, bool _setSlowmoReady) {
		// The texture is the target for this one render only, after which the camera draws to the
		// screen again. The ready flags are only ever set here, by or-ing; the slow-motion one is
		// set only while the ball is followed.
		yield return new WaitForSeconds (_delay);
		_camera.targetTexture = inGamescreenshotRenderTexture;
		_camera.Render ();
		_camera.targetTexture = null;
		screenshotReady |= _setReady;
		slowmoScreenshotReady |= _setSlowmoReady && followBall;
	}

	public void StopRecordingCoroutine () {
		// Only a recording in progress is stopped and marked ready to share.
		if (Everyplay.IsRecording ()) {
			Everyplay.StopRecording ();
			recordingReady = true;
		}
	}
	#endregion

	#region rewards
	/// <summary>Falling UI coins into the holder.</summary>
	public IEnumerator EarnCoins (Transform _holder, float _delay) {
		// Twenty coins drop 0.05 s apart, so a full pour takes about one second after _delay. Each
		// starts at a random x within 200 of the holder's centre, half the screen height up.
		yield return new WaitForSeconds (_delay);
		foreach (GameObject coin in uiCoins) {
			coin.transform.SetParent (_holder, false);
			coin.transform.localPosition = new Vector2 (UnityEngine.Random.Range (-200f, 200f), Screen.height / 2f);
			coin.GetComponent<UICoinScript> ().Init ();
			coin.SetActive (true);
			yield return new WaitForSeconds (0.05f);
		}
	}

	/// <summary>The first gift is enough for a prize; later ones are 20 to 50 diamonds.</summary>
	public int GetFreeGiftValue () {
		// Range (2, 6) gives 2 to 5, so 20 to 50.
		return firstFreeGift ? 100 : UnityEngine.Random.Range (2, 6) * 10;
	}

	/// <summary>Minutes to the next gift: ten more for each gift claimed, six hours at most.</summary>
	public float GetNextFreeGiftTime () {
		// With 3 gifts claimed the wait is 30 minutes; from 36 gifts on it is 360.
		return Mathf.Min (10 * totalGiftsClaimed, 360);
	}

	public bool IsAdReady () {
		return AdService.IsReady ();
	}

	/// <summary>Shares the score with the in-game screenshot.</summary>
	public void Share () {
		// String 42 followed by the current points.
		ShareService.Share (GetLocalisedString (42) + " " + currentPoints, inGamescreenshotRenderTexture);
	}

	/// <summary>Shares the recorded replay.</summary>
	public void ShareReplay () {
		Everyplay.ShowSharingModal ();
	}
	#endregion

	#region purchases
	void Unlock (string _iapId) {
		// Every item with this product id is unlocked, ball or character. Ball 51 also unlocks the
		// piggy bank.
		foreach (ShopItem item in shopItems.Values.Where (item => item.iap_id == _iapId)) {
			item.unlocked = true;
			piggyBankUnlocked |= item.id == 51;
		}
		foreach (CharacterItem item in characterItems.Values.Where (item => item.iap_id == _iapId)) {
			item.unlocked = true;
		}
	}

	/// <summary>
	/// Uses the characters screen's panel while that screen is open, and the shop's otherwise.
	/// </summary>
	void PurchasePanel (bool _on) {
		if (charactersOn) {
			characters.PurchasePanel (_on);
		} else {
			shop.PurchasePanel (_on);
		}
	}

	/// <summary>Buys the item selected in the characters screen, else in the shop.</summary>
	public void PurchaseCurrentItem () {
		// Opens the panel and buys the selected item's product; OnPurchased closes the panel.
		PurchasePanel (true);
		Unibiller.InitiatePurchase (charactersOn ? characterItems [characters.selectedCharacter].iap_id : shopItems [shop.selectedBallIndex].iap_id, OnPurchased);
	}

	void OnPurchased (string _iapId, bool _bought) {
		// The panel closes in both outcomes; a failed purchase changes nothing else.
		PurchasePanel (false);
		if (_bought) {
			Unlock (_iapId);
			previousBallIndex = -1;
			previousCharacterId = -1;
			// True when the product bought is ball 51's.
			bool piggyBank = _iapId == shopItems [51].iap_id;
			if (charactersOn) {
				characters.StartCoroutine (characters.PurchaseFlashPanelCoroutine (piggyBank));
			} else {
				shop.StartCoroutine (shop.PurchaseFlashPanelCoroutine (piggyBank));
			}
			// Recounts unlocks, checks environments and saves.
			CountUnlockedShopItems ();
			CountUnlockedCharacterItems ();
			UnlockEnvironments ();
			SaveBase ();
		}
	}

	public void RestorePurchases () {
		settings.PurchasePanel (true);
		Unibiller.RestoreTransactions (OnRestored);
	}

	void OnRestored (string[] _iapIds) {
		// Restored products are unlocked and saved. The status text shows 52 when any came back
		// and 53 when none did.
		foreach (string iapId in _iapIds) {
			Unlock (iapId);
		}
		settings.PurchasePanel (false);
		settings.RestoreIAPStatusText.GetComponent<Text> ().text = GetLocalisedString (_iapIds.Length > 0 ? 52 : 53);
		SaveBase ();
	}
	#endregion

	#region buttons
	/// <summary>
	/// Button handlers pass the mode as an int, matching the enum order.
	/// </summary>
	public void StartGame (int _mode) {
		currentGameState = (gameState)_mode;
		PlayAgain ();
	}

	public void Pause () {
		pauseOn = true;
		// Stores the running time scale, then freezes time; a recording in progress is paused too.
		savedTimeScale = Time.timeScale;
		Time.timeScale = 0;
		GameOverPanel.SetActive (true);
		pauseButton.SetActive (false);
		pause.gameObject.SetActive (true);
		if (canRecord && recordingOn && Everyplay.IsRecording ()) {
			Everyplay.PauseRecording ();
		}
	}

	/// <summary>The main menu; the game left behind is over: its timer stops and its balls go.</summary>
	public void Home () {
		// Restores the time scale, ends the game and clears its balls, then shows only the main
		// menu.
		pauseOn = false;
		Time.timeScale = currentTimeScale;
		gameOverOn = true;
		player.levelStarted = false;
		foreach (GameObject ball in balls) {
			ball.SetActive (false);
		}
		pause.gameObject.SetActive (false);
		gameOver.gameObject.SetActive (false);
		GameOverPanel.SetActive (true);
		DiamondWrapper.SetActive (false);
		pauseButton.SetActive (false);
		mainMenu.gameObject.SetActive (true);
	}

	public void ShopShow () {
		shopOn = true;
		firstShop = false;
		shop.gameObject.SetActive (true);
	}

	/// <summary>Continue: keeps the selected ball if it is unlocked (the first entry picks at random); a locked current ball goes back to the first.</summary>
	public void ShopClose () {
		// selectedBallIndex is used as the item id. Choosing id 0 turns on random balls and draws
		// one now.
		ShopItem item = shopItems [shop.selectedBallIndex];
		if (item.unlocked) {
			randomBall = item.id == 0;
			currentBallId = randomBall ? RandomUnlockedBall () : item.id;
			UpdateCurrentBallImage ();
		} else if (!shopItems [currentBallId].unlocked) {
			currentBallId = 1;
			UpdateCurrentBallImage ();
		}
		shopOn = false;
		shop.gameObject.SetActive (false);
		SaveBase ();
	}

	public void CharactersShow () {
		charactersOn = true;
		characters.gameObject.SetActive (true);
	}

	public void CharactersClose () {
		// A locked selection keeps the current character.
		CharacterItem item = characterItems [characters.selectedCharacter];
		if (item.unlocked) {
			randomCharacter = item.id == 0;
			currentCharacter = randomCharacter ? RandomUnlockedCharacter () : item.id;
			UpdateCurrentCharacterAndEnvironment ();
		}
		charactersOn = false;
		characters.gameObject.SetActive (false);
		SaveBase ();
	}

	public void AlbumShow () {
		albumOn = true;
		album.gameObject.SetActive (true);
	}

	public void AlbumClose () {
		// A locked environment keeps the current one.
		if (envItems [album.selectedEnv].unlocked) {
			currentEnv = album.selectedEnv;
			UpdateCurrentCharacterAndEnvironment ();
		}
		albumOn = false;
		album.gameObject.SetActive (false);
		SaveBase ();
	}

	/// <summary>Settings take the main menu's place, which shows again in the chosen language.</summary>
	public void SettingsShow () {
		settingsOn = true;
		mainMenu.gameObject.SetActive (false);
		settings.gameObject.SetActive (true);
	}

	public void SettingsClose () {
		settingsOn = false;
		settings.gameObject.SetActive (false);
		mainMenu.gameObject.SetActive (true);
		SaveBase ();
	}

	public void FreeGiftShow () {
		freeGiftOn = true;
		freeGift.gameObject.SetActive (true);
	}

	public void FreeGiftClose () {
		// Saves, then refreshes the game over screen with Init (false).
		freeGiftOn = false;
		freeGift.gameObject.SetActive (false);
		SaveBase ();
		gameOver.Init (false);
	}

	public void WinPrizeShow () {
		winPrizeOn = true;
		winPrize.gameObject.SetActive (true);
	}

	/// <summary>Leaves the prize screen for a new game.</summary>
	public void WinPrizeClose () {
		winPrizeOn = false;
		winPrize.gameObject.SetActive (false);
		SaveBase ();
		PlayAgain ();
	}

	public void EarnCoinsByAd () {
		AdService.Show (OnAdFinished);
	}

	void OnAdFinished (bool _watched) {
		if (_watched) {
			adClaimed = true;
			// The reward is 20 diamonds, or 40 with the piggy bank.
			totalCoins += piggyBankUnlocked ? 40 : 20;
			SaveBase ();
			gameOver.Init (false);
		}
	}

	public void RateUs () {
		// Marks the prompt as used and saves it.
		rateUsPressed = true;
		Application.OpenURL (storeUrl);
		SaveBase ();
	}

	public void ShowLeaderboards () {
		LeaderboardService.Show ();
	}
	#endregion
}
