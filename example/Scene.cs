// The game's one scene, built in code as the engine would load it from the scene file (which is
// not here): every object a script's public field names, with the components its code uses, and
// the prefabs the code loads. The start program and the tests both build it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// All objects are made between Host.BeginLoad and Host.EndLoad. GameState.Awake reads fields such
/// as ballContainer, UIGame, gameIntro and the skin materials, so Build sets them all before
/// loading ends.
/// </summary>
public static class Scene
{
	/// <summary>The project's gravity: with it, a tap's aim (PlayerScript) peaks where the player pressed plus (0.5, 6.25).</summary>
	public const float gravity = -30;
	/// <summary>The ball's mass: AddForce (aim * 60) over one 0.02 s step gives it the aim as velocity.</summary>
	public const float ballMass = 1.2f;
	/// <summary>
	/// Radius of the ball prefab's circle collider, in world units.
	/// </summary>
	public const float ballRadius = 0.5f;
	/// <summary>
	/// Local offset of the player's shootStart child: one unit right of the player's origin and 0.9
	/// up.
	/// </summary>
	public static readonly Vector2 shootStartOffset = new Vector2 (1f, 0.9f);
	/// <summary>The canvas's world units per pixel, as the UI camera sees it (UICameraScript's size over half the height).</summary>
	const float canvasScale = 227f / 64f / 568f;
	/// <summary>
	/// Set from the "Basket" layer name at the start of Build. BuildBasket, which also serves as
	/// the Basket prefab, moves basket colliders onto this layer, and GameState.ballLayer is its
	/// one-bit mask.
	/// </summary>
	static int basketLayer;

	/// <summary>Drops any running scene, then builds and loads a fresh one; returns its GameState.</summary>
	public static GameState Build ()
	{
		// Reset comes first so that each Build starts from an empty scene. The resolution is set
		// before anything reads Screen.width or Screen.height; both UIGame's size and the
		// screenshot texture use 640 × 1136.
		Host.Reset ();
		Screen.SetResolution (640, 1136, false);
		Physics2D.gravity = new Vector2 (0, gravity);
		// Looked up before RegisterPrefabs and BuildBasket, because both need it.
		basketLayer = LayerMask.NameToLayer ("Basket");
		// The project's layer collisions: the ball just shot and the decided balls keep out of the other balls' way.
		string[] ballLayers = { "UndecidedBall", "LastBall", "DecidedBall" };
		// Two passing layers against three ball layers give six ignored pairs. LastBall and
		// DecidedBall pass through every ball layer, their own included, while two balls on
		// UndecidedBall still collide with each other.
		foreach (string passing in new[] { "LastBall", "DecidedBall" }) {
			foreach (string ball in ballLayers) {
				Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer (passing), LayerMask.NameToLayer (ball));
			}
		}
		// The prefab factories are registered before loading begins, since GameState.Awake fills
		// its pools through Resources.Load.
		RegisterPrefabs ();
		Host.BeginLoad ();

		// GameState gets an AudioSource on its own object because Awake takes it with GetComponent
		// and plays every sound through it.
		GameState state = new GameObject ("GameState", typeof(AudioSource)).AddComponent<GameState> ();
		new GameObject ("EventSystem", typeof(EventSystem));

		GameObject mainCamera = new GameObject ("Main Camera", typeof(Camera));
		// The "MainCamera" tag is what lets Camera.main, used by Program.Show, find this camera.
		mainCamera.tag = "MainCamera";
		mainCamera.transform.position = new Vector3 (0, 0, -100);
		state.mainCamera = mainCamera.AddComponent<MainCameraScript> ();
		Fill (state.mainCamera);
		Fill (new GameObject ("Background Camera", typeof(Camera)).AddComponent<BgCameraScript> ());
		new GameObject ("UI Camera", typeof(Camera), typeof(UICameraScript));

		state.environmentBackground = Art ("Background", null, Vector2.zero);
		state.environmentBackground.gameObject.AddComponent<UnityToolbag.SortingLayerExposed> ();
		// The overlay is a black sprite at 60 % opacity, kept hidden until it is shown.
		state.backgroundOverlay = Art ("BackgroundOverlay", null, Vector2.zero).gameObject;
		state.backgroundOverlay.GetComponent<SpriteRenderer> ().color = new Color (0, 0, 0, 0.6f);
		state.backgroundOverlay.SetActive (false);
		// The floor's 60 × 2 box is offset one unit down, so its top edge lies at the floor's own
		// y of -10.5. The car's box, built at that same y, rests on that edge.
		GameObject floor = Art ("Floor", null, new Vector2 (0, -10.5f)).gameObject;
		floor.tag = "Environment";
		floor.AddComponent<FloorScript> ();
		Box (floor, new Vector2 (60, 2), new Vector2 (0, -1), false);
		state.floor = floor.transform;
		BuildAmbience ();
		// Three trickshot levels. Fill gives each one its basketPos child, which is then moved to
		// that level's basket spot. All start inactive, and GameState turns on one at a time.
		state.levels = new LevelScript[3];
		Vector2[] levelBaskets = { new Vector2 (3.5f, 4), new Vector2 (2.8f, -1.5f), new Vector2 (3.8f, 1.5f) };
		for (int i = 0; i < 3; i++) {
			state.levels [i] = new GameObject ("Level" + (i + 1)).AddComponent<LevelScript> ();
			Fill (state.levels [i]);
			state.levels [i].basketPos.position = levelBaskets [i];
			state.levels [i].gameObject.SetActive (false);
		}
		// Parent for the ball, particle, star and score pools that GameState.Awake creates.
		state.ballContainer = new GameObject ("BallContainer");
		state.UITutorial = Art ("Tutorial", null, new Vector2 (-5, 0)).gameObject;
		state.UITutorial.AddComponent<TutorialScript> ();
		state.UITutorial.SetActive (false);

		// Built inactive. The same builder also serves the "Prefabs/Basket" prefab.
		GameObject basket = BuildBasket ();
		basket.SetActive (false);
		PlayerScript player = Art ("Player", null, new Vector2 (-5.2f, -8.1f)).gameObject.AddComponent<PlayerScript> ();
		player.tag = "Player";
		state.player = player;
		player.basket = basket;
		player.basketPole = Art ("BasketPole", null, Vector2.zero).gameObject;
		// The player's basket, pole, shootStart and in-game ball are wired by hand before Fill
		// (player, …) runs, so Fill skips them as already set.
		player.shootStart = Node ("shootStart", player.transform, shootStartOffset);
		player.ingameBall = Art ("IngameBall", player.transform, Vector2.zero).gameObject;
		state.IngameBallImage = player.ingameBall;

		// Canvas and UIGame carry RectTransforms, which is what makes Fill and Made build UI
		// elements rather than sprites beneath them.
		Transform ui = Node ("Canvas", null, Vector2.zero, true);
		// canvasScale is 227/64 world units over 568 pixels, about 0.00624 per pixel, so the
		// 640-pixel-wide UIGame spans about 4 world units.
		ui.localScale = new Vector3 (canvasScale, canvasScale, 1);
		state.UIGame = Node ("UIGame", ui, Vector2.zero, true).gameObject;
		state.UIGame.GetComponent<RectTransform> ().sizeDelta = new Vector2 (Screen.width, Screen.height);
		Fill (state.UIGame.AddComponent<UIGameScript> ());
		Transform hud = state.UIGame.transform;
		player.wordGroup = Node ("wordGroup", hud, Vector2.zero, true).gameObject;
		// Four letter slots under wordGroup, named wordLetter1 to wordLetter4.
		player.wordLetters = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			player.wordLetters [i] = Element ("wordLetter" + (i + 1), player.wordGroup.transform);
		}
		// The single pickup object that MoveBasket repositions and reskins.
		player.coin = BuildLetter ();
		// Player fields that are still empty become UI elements under the HUD, because hud has a
		// RectTransform. lastBallObject is left null for PlayerScript to set.
		Fill (player, hud, "skip: lastBallObject");
		Element ("DebugText", hud).AddComponent<DebugScript> ();
		state.GameOverPanel = Element ("GameOverPanel", hud);
		state.GameOverPanel.SetActive (false);
		state.cleanShotText = Element ("cleanShotText", hud);
		state.cleanShotText.AddComponent<CleanShotTextScript> ();
		// The groups nest DiamondText under DiamondWrapper and pauseButtonText under pauseButton.
		// Fields wired earlier, such as player or UIGame, are skipped.
		Fill (state, hud, "DiamondWrapper: DiamondText", "pauseButton: pauseButtonText");
		// Each label gets a LocaliseStringScript holding an id from the localisation table.
		Label (state.LastShotText, 34);
		Label (state.FeverText, 35);
		Label (state.WindText, 38);
		// All banner parts start hidden; GameState.ShowBanner shows a set of them for one second.
		foreach (GameObject banner in new[] { state.cleanShotBg, state.cleanShotText, state.FeverBg, state.FeverText, state.LastShotBg, state.LastShotText, state.WindBg, state.WindText, state.WindArrows, state.DiamondWrapper }) {
			banner.SetActive (false);
		}
		// The screenshot target matches the screen size, with a 24-bit depth buffer.
		state.inGamescreenshotRenderTexture = new RenderTexture (Screen.width, Screen.height, 24);
		// A mask with only the basket layer's bit set.
		state.ballLayer = 1 << basketLayer;
		// The screens come last, because they hang under the HUD made above.
		BuildScreens (state, hud);

		Host.EndLoad ();
		return state;
	}

	/// <summary>
	/// Scenery: the cloud and mist sprites are 13 units wide. The cat gets a trigger box, the car a
	/// solid box tagged Environment like the floor, and the coin a trigger circle.
	/// </summary>
	static void BuildAmbience ()
	{
		CloudsScript clouds = new GameObject ("Clouds").AddComponent<CloudsScript> ();
		clouds.cloud1 = Art ("cloud1", clouds.transform, new Vector2 (0, 8), 13).gameObject;
		clouds.cloud2 = Art ("cloud2", clouds.transform, new Vector2 (0, 6), 13).gameObject;
		MystScript myst = new GameObject ("Myst").AddComponent<MystScript> ();
		myst.myst1 = Art ("myst1", myst.transform, new Vector2 (0, -7), 13).gameObject;
		Fill (new GameObject ("Birds").AddComponent<BirdsScript> ());
		Art ("Palm", null, new Vector2 (-6, -6)).gameObject.AddComponent<PalmScript> ();
		GameObject cat = Art ("Cat", null, new Vector2 (5.5f, -10)).gameObject;
		Box (cat, new Vector2 (1, 1), new Vector2 (0, 0.5f), true);
		cat.AddComponent<CatScript> ();
		GameObject car = new GameObject ("Car");
		car.transform.position = new Vector2 (-1.5f, -10.5f);
		car.tag = "Environment";
		Box (car, new Vector2 (2.5f, 1), new Vector2 (0, 0.5f), false);
		Fill (car.AddComponent<CarScript> ());
		GameObject coin = Art ("Coin", null, new Vector2 (0, 7)).gameObject;
		coin.AddComponent<CircleCollider2D> ().isTrigger = true;
		coin.AddComponent<CoinScript> ();
	}

	/// <summary>The basket: board, rim, net, the two point triggers, the dead zones and the scoreboard.</summary>
	static GameObject BuildBasket ()
	{
		// The hinge anchor at x 1.2 sits on the board. PlaceBasket later moves the hinge's
		// connected anchor and both spring anchors along with the basket.
		GameObject basket = new GameObject ("Basket", typeof(HingeJoint2D));
		basket.GetComponent<HingeJoint2D> ().anchor = new Vector2 (1.2f, 0);
		BasketScript script = basket.AddComponent<BasketScript> ();
		script.spring1 = basket.AddComponent<SpringJoint2D> ();
		script.spring2 = basket.AddComponent<SpringJoint2D> ();
		// The rim (a 0.2 square box at x -1.3) and the board (a 0.3 × 3 box at x 1.2) are 2.5
		// units apart, the gap the ball drops through.
		GameObject rim = Art ("boundary01", basket.transform, new Vector2 (-1.3f, 0)).gameObject;
		Box (rim, new Vector2 (0.2f, 0.2f), Vector2.zero, false);
		rim.AddComponent<BasketRimScript> ();
		GameObject wood = Art ("boundary02", basket.transform, new Vector2 (1.2f, 1)).gameObject;
		Box (wood, new Vector2 (0.3f, 3), Vector2.zero, false);
		wood.AddComponent<BasketballWoodScript> ().hitSfx = "basket-wood";
		script.boundary1 = rim.transform;
		script.boundary2 = wood.transform;
		script.desk = Art ("desk", basket.transform, new Vector2 (1.2f, 1), 0.5f, 3).gameObject;
		// The chain sides sit at x -1.0 and 1.05 inside a chain node placed at (-0.1, -0.8), which
		// puts them at -1.1 and 0.95 from the basket's origin.
		Transform chain = Node ("chain", basket.transform, new Vector2 (-0.1f, -0.8f));
		foreach (float x in new[] { -1.0f, 1.05f }) {
			GameObject side = Art ("chainSide", chain, new Vector2 (x, 0)).gameObject;
			side.tag = "Chain";
			Box (side, new Vector2 (0.1f, 1.2f), Vector2.zero, false);
			side.AddComponent<BasketChainScript> ().hitSfx = "basket-chain";
		}
		// Two triggers, both centred at x -0.1 between rim and board: the wide top one 0.8 above
		// the origin and the narrower inside one 0.9 below it.
		GameObject top = Node ("PointTriggerTop", basket.transform, new Vector2 (-0.1f, 0.8f)).gameObject;
		Box (top, new Vector2 (1.6f, 0.5f), Vector2.zero, true);
		top.AddComponent<PointTriggerTopScript> ();
		GameObject inside = Node ("PointTrigger", basket.transform, new Vector2 (-0.1f, -0.9f)).gameObject;
		Box (inside, new Vector2 (1.2f, 0.3f), Vector2.zero, true);
		inside.AddComponent<PointTriggerScript> ();
		// Marker transforms only. They are placed relative to the basket, so they move with it.
		script.ballPos = Node ("ballPos", basket.transform, new Vector2 (-0.1f, 3.5f));
		script.basketPos = Node ("basketPos", basket.transform, new Vector2 (-0.1f, 0));
		script.deadzoneRight = Node ("deadzoneRight", basket.transform, new Vector2 (2.5f, 0));
		script.deadzoneLeft = Node ("deadzoneLeft", basket.transform, new Vector2 (-5, 0));
		script.deadzoneBottom = Node ("deadzoneBottom", basket.transform, new Vector2 (0, -2.5f));
		script.scoreBoard = Art ("scoreBoard", basket.transform, new Vector2 (1.2f, 3)).gameObject;
		script.timerTextDigit1 = Element ("timerTextDigit1", script.scoreBoard.transform);
		script.timerTextDigit2 = Element ("timerTextDigit2", script.scoreBoard.transform);
		// With no parent given, Fill builds under the basket itself. The basket has no
		// RectTransform, so windContainer and its four children become sprites.
		Fill (script, null, "windContainer: windBar windArrow1 windArrow2 windArrow3");
		// Only direct children that have a Collider2D move to the basket layer: the rim, the board
		// and both point triggers. The chain sides are children of the chain node, so they keep
		// their layer.
		foreach (Transform child in basket.transform) {
			if (child.GetComponent<Collider2D> () != null) {
				child.gameObject.layer = basketLayer;
			}
		}
		return basket;
	}

	/// <summary>The pickup on the ball's path: a letter, a cup or a diamond.</summary>
	static GameObject BuildLetter ()
	{
		// A trigger circle, built inactive. Its LetterScript and the sprite that MoveBasket
		// assigns decide what it is.
		GameObject letter = Art ("Letter", null, Vector2.zero).gameObject;
		letter.AddComponent<CircleCollider2D> ().isTrigger = true;
		letter.AddComponent<LetterScript> ();
		letter.SetActive (false);
		return letter;
	}

	/// <summary>
	/// Each screen is made through MakeScreen with its nested groups, then its buttons get label
	/// ids. Every screen ends inactive.
	/// </summary>
	static void BuildScreens (GameState _state, Transform _hud)
	{
		_state.gameOver = MakeScreen<GameOverScript> ("GameOver", _hud,
			"EarnCoinsButton: EarnCoinsWrapper EarnCoinsWrapperReady EarnCoinsButtonImage EarnCoinsHighlight",
			"EarnCoinsWrapper: EarnCoinsText EarnCoinsValueText EarnCoinsImage",
			"EarnCoinsWrapperReady: EarnCoinsReadyText EarnCoinsReadyValueText EarnCoinsReadyImage",
			"FreeGiftButton: FreeGiftText FreeGiftReadyText FreeGiftButtonImage FreeGiftHighlight",
			"WinPrizeButton: WinPrizeReadyText WinPrizeButtonImage WinPrizeHighlight WinPrizeCoinsWrapper",
			"WinPrizeCoinsWrapper: WinPrizeToGoText WinPrizeToGoCountText WinPrizeEndText",
			"RateUsButton: RateUsButtonImage RateUsHighlight",
			"BallIAPButton: BallNameText BallImage BallPrice ExtraInfo",
			"ExtraInfo: ExtraInfoBg",
			"Polaroid: RawImage",
			"BottomButtons: HomeButton ShareScoreButton ShareReplayButton PlayButton",
			"coinsTextWrapper: coinsMainText",
			"newBestPanel: newBestpointsMainText newBestpointsText BottomButtonsNewBest UIBallsHolder",
			"BottomButtonsNewBest: newBestShareImageWide newBestShareImage newBestShareReplay");
		// The polaroid element gets a RawImage, the graphic that can show a texture.
		_state.gameOver.RawImage.AddComponent<RawImage> ();
		Label (_state.gameOver.PlayButton, 1);
		Label (_state.gameOver.HomeButton, 4);
		Label (_state.gameOver.ShareScoreButton, 3);
		Label (_state.gameOver.ShareReplayButton, 44);
		Label (_state.gameOver.newBestShareReplay, 44);
		Label (_state.gameOver.FreeGiftReadyText, 8);
		Label (_state.gameOver.WinPrizeReadyText, 9);
		Label (_state.gameOver.RateUsButtonImage, 10);
		Label (Element ("newBestCloseButton", _state.gameOver.BottomButtonsNewBest.transform), 2);

		_state.pause = MakeScreen<PauseScript> ("Pause", _hud);
		Label (_state.pause.ResumeButton, 5);
		Label (_state.pause.HomeButton, 4);
		Label (_state.pause.ShareButton, 3);

		_state.gameIntro = MakeScreen<GameIntroScript> ("GameIntro", _hud, "fingerShadow: finger fingerTouch", "fingerTouch: fingerArrow1 fingerArrow2 fingerArrow3", "character: characterText continueButton");
		// The logo's text is set here because Element leaves every Text empty.
		_state.gameIntro.gameLogo.GetComponent<Text> ().text = "BASKETBALL";
		_state.gameIntro.gameLogo.AddComponent<Gradient> ();
		Label (_state.gameIntro.startButton, 1);
		Label (_state.gameIntro.continueButton, 2);

		_state.settings = MakeScreen<SettingsScript> ("Settings", _hud, "UIMain: SoundButton ReplayButton EveryplayButton RestoreIAPStatusText versionText", "SoundButton: SoundImage", "ReplayButton: ReplayImage");
		Label (_state.settings.SoundButton, 14);
		Label (_state.settings.ReplayButton, 15);
		Label (_state.settings.EveryplayButton, 44);
		Label (Element ("RestoreButton", _state.settings.UIMain.transform), 16);
		Label (Element ("LanguageButton", _state.settings.UIMain.transform), 11);
		Label (Element ("CreditsButton", _state.settings.UIMain.transform), 18);
		Label (Element ("CloseButton", _state.settings.UIMain.transform), 19);
		Label (Element ("CreditsText", _state.settings.UICredits.transform), 43);
		// Names for Language0 to Language2 in table-column order, so index 2 lines up with
		// GameState.chineseLanguage.
		string[] languages = { "English", "Español", "中文" };
		for (int i = 0; i < languages.Length; i++) {
			Element ("Language" + i, _state.settings.UILanguage.transform).GetComponent<Text> ().text = languages [i];
		}
		Spinner (_state.settings.purchasePanel);

		_state.shop = MakeScreen<ShopScript> ("Shop", _hud, "buyButton: buyButtonText", "infoPanel: infoBallImage infoBallText1 infoBallText2 infoBallNameText infoBuyButtonText infoUIBallsHolder");
		Label (_state.shop.continueButton, 2);
		Label (_state.shop.lockedButton, 20);
		Label (_state.shop.shareButton, 3);
		Spinner (_state.shop.purchasePanel);

		_state.characters = MakeScreen<CharactersScript> ("Characters", _hud, "buyButton: buyButtonText", "infoPanel: infocharacterImage infocharacterText1 infocharacterText2 infocharacterNameText infoBuyButtonText infoUICharactersHolder",
			"SkinButton1: SkinButton1Image", "SkinButton2: SkinButton2Image", "SkinButton3: SkinButton3Image", "SkinButton4: SkinButton4Image", "SkinButton5: SkinButton5Image", "SkinButton6: SkinButton6Image");
		// Each skin image gets its own material, named after the image.
		foreach (GameObject skin in new[] { _state.characters.SkinButton1Image, _state.characters.SkinButton2Image, _state.characters.SkinButton3Image, _state.characters.SkinButton4Image, _state.characters.SkinButton5Image, _state.characters.SkinButton6Image }) {
			skin.GetComponent<Image> ().material = new Material (skin.name);
		}
		Label (_state.characters.continueButton, 2);
		Label (_state.characters.lockedButton, 20);
		Label (_state.characters.shareButton, 3);
		Spinner (_state.characters.purchasePanel);

		// Built by hand rather than through MakeScreen because its ball and lock arrays need
		// positioned elements. Ball i sits at x -240 + 120 i, giving -240, -120, 0, 120 and 240.
		// Fill, called afterwards, only creates what is still empty.
		AlbumScript album = new GameObject ("Album", typeof(RectTransform)).AddComponent<AlbumScript> ();
		album.transform.SetParent (_hud, false);
		album.Buttons = Element ("Buttons", album.transform);
		album.lockedButton = Element ("lockedButton", album.Buttons.transform);
		album.lockedButtonText = album.lockedButton.GetComponent<Text> ();
		album.continueButton = Element ("continueButton", album.Buttons.transform);
		Label (album.continueButton, 2);
		album.ballsHolder = Element ("ballsHolder", album.transform);
		album.ballImages = new Image[5];
		album.lockImages = new Image[5];
		for (int i = 0; i < 5; i++) {
			album.ballImages [i] = Element ("ball" + (i + 1), album.ballsHolder.transform).GetComponent<Image> ();
			album.ballImages [i].transform.localPosition = new Vector2 (-240 + 120 * i, 0);
			album.lockImages [i] = Element ("lock", album.ballImages [i].transform).GetComponent<Image> ();
		}
		Fill (album);
		Label (album.NewText, 41);
		album.gameObject.SetActive (false);
		_state.album = album;

		_state.freeGift = MakeScreen<FreeGiftScript> ("FreeGift", _hud, "suitcaseClosed: suitcaseLock1 suitcaseLock2", "coinsWrapper: coinsText");
		Label (_state.freeGift.continueButton, 2);
		Label (Element ("tapText", _state.freeGift.suitcaseClosed.transform), 40);

		_state.winPrize = MakeScreen<WinPrizeScript> ("WinPrize", _hud, "PrizeClaimedButtons: WinPrizeAgainButton ShareImageWide ShareImage ShareReplay", "DiamondWrapper: DiamondText");
		Label (_state.winPrize.WinPrizeAgainButton, 32);
		Label (_state.winPrize.BackButton, 19);
		Label (Element ("PlayButton", _state.winPrize.PrizeClaimedButtons.transform), 1);

		_state.mainMenu = MakeScreen<UIMainMenuScript> ("MainMenu", _hud);
		Label (_state.mainMenu.leaderboardsButton, 39);
		// Element names come from the mode names with "Game" replaced by "Button".
		// TimeTrialButton, ChallengeButton, PracticeButton and TrickshotButton get ids 23, 27, 28
		// and 31, in enum order.
		int[] modeLabels = { 23, 27, 28, 31 };
		for (int i = 0; i < 4; i++) {
			Label (Element (((gameState)i).ToString ().Replace ("Game", "Button"), _state.mainMenu.transform), modeLabels [i]);
		}
		Label (Element ("SettingsButton", _state.mainMenu.transform), 7);
	}

	/// <summary>
	/// The screen is parented before Fill runs, so its RectTransform makes every child Fill creates
	/// a UI element. The screen is then hidden.
	/// </summary>
	static T MakeScreen<T> (string _name, Transform _parent, params string[] _groups) where T : MonoBehaviour
	{
		GameObject screen = new GameObject (_name, typeof(RectTransform));
		screen.transform.SetParent (_parent, false);
		T script = screen.AddComponent<T> ();
		Fill (script, null, _groups);
		screen.SetActive (false);
		return script;
	}

	/// <summary>A spinning wheel in a purchase panel, shown while the store answers.</summary>
	static void Spinner (GameObject _panel)
	{
		Element ("spinner", _panel.transform).AddComponent<ImageSpinScript> ();
		_panel.SetActive (false);
	}

	static void Label (GameObject _element, int _stringId)
	{
		_element.AddComponent<LocaliseStringScript> ().stringId = _stringId;
	}

	/// <summary>
	/// _ui adds a RectTransform, which decides whether children built later are elements or
	/// sprites. SetParent with false keeps local values, and the position is then set relative to
	/// the parent.
	/// </summary>
	static Transform Node (string _name, Transform _parent, Vector2 _localPosition, bool _ui = false)
	{
		GameObject node = _ui ? new GameObject (_name, typeof(RectTransform)) : new GameObject (_name);
		node.transform.SetParent (_parent, false);
		node.transform.localPosition = _localPosition;
		return node.transform;
	}

	/// <summary>A UI element: an image that can hold a label and take a click.</summary>
	static GameObject Element (string _name, Transform _parent)
	{
		// Image, Text and Button together, so any element can carry a label for Program.Show or
		// take a click.
		GameObject element = new GameObject (_name, typeof(RectTransform), typeof(Image), typeof(Text), typeof(Button));
		element.transform.SetParent (_parent, false);
		return element;
	}

	/// <summary>
	/// The sprite's bounds give its size: width and height in world units, 0.2 deep, and 1 × 1 by
	/// default.
	/// </summary>
	static SpriteRenderer Art (string _name, Transform _parent, Vector2 _localPosition, float _width = 1, float _height = 1)
	{
		SpriteRenderer renderer = Node (_name, _parent, _localPosition).gameObject.AddComponent<SpriteRenderer> ();
		renderer.sprite = new Sprite { name = _name, bounds = new Bounds (Vector3.zero, new Vector3 (_width, _height, 0.2f)) };
		return renderer;
	}

	/// <summary>
	/// The size and offset are in the owner's local space. A trigger reports overlaps instead of
	/// blocking.
	/// </summary>
	static void Box (GameObject _owner, Vector2 _size, Vector2 _offset, bool _trigger)
	{
		BoxCollider2D box = _owner.AddComponent<BoxCollider2D> ();
		box.size = _size;
		box.offset = _offset;
		box.isTrigger = _trigger;
	}

	/// <summary>
	/// Wires a script's unset public fields as the scene file would: an object or transform field gets a
	/// child of its own name (a UI element under a UI parent, else a sprite), an array an empty array,
	/// a string an empty string, a material a new material. A group "Parent: child child" nests children;
	/// the group "skip: field" leaves a field the code sets itself.
	/// </summary>
	static void Fill (MonoBehaviour _script, Transform _parent = null, params string[] _groups)
	{
		// Each group becomes child-to-parent entries, and "skip: field" maps the field to "skip".
		// A child named in two groups keeps the later parent.
		Dictionary<string, string> parents = new Dictionary<string, string> ();
		foreach (string group in _groups) {
			string[] parts = group.Split (':');
			foreach (string child in parts [1].Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
				parents [child] = parts [0].Trim ();
			}
		}
		// Shared with Made across all fields, so a group parent is created once however many
		// children name it.
		Dictionary<string, GameObject> made = new Dictionary<string, GameObject> ();
		foreach (FieldInfo field in _script.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public)) {
			// Fields declared by engine classes, and fields already holding a value, are left
			// alone. This keeps everything that was wired by hand.
			if (field.DeclaringType.Assembly == typeof(GameObject).Assembly || field.GetValue (_script) != null) {
				continue;
			}
			string parent;
			if (parents.TryGetValue (field.Name, out parent) && parent == "skip") {
				continue;
			}
			// Fields of other types, such as numbers, colours or components, stay unset.
			if (field.FieldType == typeof(GameObject)) {
				field.SetValue (_script, Made (field.Name, _script, _parent ?? _script.transform, parents, made));
			} else if (field.FieldType == typeof(Transform)) {
				field.SetValue (_script, Made (field.Name, _script, _parent ?? _script.transform, parents, made).transform);
			} else if (field.FieldType.IsArray) {
				// Arrays are given length 0.
				field.SetValue (_script, Array.CreateInstance (field.FieldType.GetElementType (), 0));
			} else if (field.FieldType == typeof(string)) {
				field.SetValue (_script, string.Empty);
			} else if (field.FieldType == typeof(Material)) {
				field.SetValue (_script, new Material (field.Name));
			}
		}
	}

	static GameObject Made (string _name, MonoBehaviour _script, Transform _parent, Dictionary<string, string> _parents, Dictionary<string, GameObject> _made)
	{
		GameObject made;
		// A name already built returns the same object.
		if (_made.TryGetValue (_name, out made)) {
			return made;
		}
		FieldInfo field = _script.GetType ().GetField (_name);
		// A GameObject field that is already set is reused. A Transform field yields null through
		// "as", so it gets a new object.
		made = field == null ? null : field.GetValue (_script) as GameObject;
		if (made == null) {
			string parentName;
			// A child named in a group gets its parent first, recursively. With "A: B" and "B: C",
			// A is built, then B under it, then C under B.
			Transform parent = _parents.TryGetValue (_name, out parentName) ? Made (parentName, _script, _parent, _parents, _made).transform : _parent;
			// A RectTransform on the parent gives a UI element; otherwise a sprite is placed at
			// the parent's origin.
			made = parent.GetComponent<RectTransform> () != null ? Element (_name, parent) : Art (_name, parent, Vector2.zero).gameObject;
			// Storing the object in a GameObject field lets Fill's loop find that field set later
			// and skip it, so the object is not built twice. Fill sets Transform fields itself.
			if (field != null && field.FieldType == typeof(GameObject)) {
				field.SetValue (_script, made);
			}
		}
		_made [_name] = made;
		return made;
	}

	static void RegisterPrefabs ()
	{
		// Each factory builds a fresh object when its prefab is requested. The ball gets tag
		// "Ball", mass 1.2, radius 0.5 and a bounciness of 0.6.
		Resources.RegisterPrefab ("Prefabs/Ball", () => {
			GameObject ball = Art ("Ball", null, Vector2.zero).gameObject;
			ball.tag = "Ball";
			ball.AddComponent<Rigidbody2D> ().mass = ballMass;
			CircleCollider2D circle = ball.AddComponent<CircleCollider2D> ();
			circle.radius = ballRadius;
			circle.sharedMaterial = new PhysicsMaterial2D { bounciness = 0.6f };
			Fill (ball.AddComponent<BallScript> ());
			return ball;
		});
		Resources.RegisterPrefab ("Prefabs/BallFloatParticle", () => {
			GameObject particle = Art ("BallFloatParticle", null, Vector2.zero).gameObject;
			particle.AddComponent<BallFloatParticle> ().baseScale = 0.3f;
			return particle;
		});
		Resources.RegisterPrefab ("Prefabs/TwinkleStar", () => Art ("TwinkleStar", null, Vector2.zero).gameObject.AddComponent<TwinkleStarScript> ().gameObject);
		Resources.RegisterPrefab ("Prefabs/Score", () => new GameObject ("Score", typeof(RectTransform), typeof(Text), typeof(Outline), typeof(ScoreScript)));
		Resources.RegisterPrefab ("Prefabs/bird", () => Art ("bird", null, Vector2.zero).gameObject.AddComponent<BirdScript> ().gameObject);
		Resources.RegisterPrefab ("Prefabs/GuidePoint", () => Art ("GuidePoint", null, Vector2.zero).gameObject);
		// The basket and letter prefabs reuse the scene's own builders.
		Resources.RegisterPrefab ("Prefabs/Basket", BuildBasket);
		Resources.RegisterPrefab ("Prefabs/Letter", BuildLetter);
		Resources.RegisterPrefab ("Prefabs/AlbumImage", () => new GameObject ("AlbumImage", typeof(RectTransform), typeof(Image)));
		foreach (string name in new[] { "BallImage", "CharacterImage" }) {
			// A copy made in each iteration keeps each factory's name fixed.
			string prefab = name;
			Resources.RegisterPrefab ("Prefabs/" + prefab, () => {
				GameObject image = new GameObject (prefab, typeof(RectTransform), typeof(Image));
				// Shop and character images each carry a ShopBallScript with a child Lock image.
				image.AddComponent<ShopBallScript> ().LockImage = new GameObject ("Lock", typeof(RectTransform), typeof(Image)).GetComponent<Image> ();
				image.GetComponent<ShopBallScript> ().LockImage.transform.SetParent (image.transform, false);
				return image;
			});
		}
		foreach (string name in new[] { "UIDiamond", "UIConfetti" }) {
			string prefab = name;
			Resources.RegisterPrefab ("Prefabs/" + prefab, () => new GameObject (prefab, typeof(RectTransform), typeof(Image), typeof(UIDiamondScript)));
		}
		Resources.RegisterPrefab ("Prefabs/UIBall", () => new GameObject ("UIBall", typeof(RectTransform), typeof(Image), typeof(UIBallScript)));
		Resources.RegisterPrefab ("Prefabs/UICoin", () => new GameObject ("UICoin", typeof(RectTransform), typeof(Image), typeof(Rigidbody2D), typeof(UICoinScript)));
	}
}
