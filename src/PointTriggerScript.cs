/*
 * Handles a ball entering the scoring trigger under the basket. An undecided ball that was never
 * flagged legit counts as a miss, and in a challenge game that miss ends the game. A legit ball
 * not yet scored earns points, updates the player's shot statistics, plays sounds and is then
 * passed to Scored. A clean shot (no bounces) pays more and, in time trial, fills the fever meter
 * and adds time. A bounced shot gives one point and resets fever. State is shared through the
 * GameState singleton and the PlayerScript found by tag in Awake.
 */
using UnityEngine;

public class PointTriggerScript : MonoBehaviour {
	
	private PlayerScript player;
	private GameObject cleanShotText;
	
	
	void Awake() {
		// Looked up in Awake so it is set before any trigger event. If no object is tagged Player,
		// FindWithTag returns null and this line throws.
		player = GameObject.FindWithTag("Player").GetComponent<PlayerScript>();
	}
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter2D (Collider2D other) {
		if (other.gameObject.CompareTag ("Ball")) {
			if (!other.gameObject.GetComponent<BallScript>().decided) {
				// PointTriggerTopScript sets legit when the ball enters its trigger above the
				// basket position. A ball arriving here without that flag counts as a miss.
				if (!other.gameObject.GetComponent<BallScript>().legit) {
					other.gameObject.GetComponent<BallScript>().Missed();
					if(GameState.currentGameState == gameState.ChallengeGame) {
						GameState.Instance.EndGame();
					}
				} else {
					// The scored check keeps a ball from being counted twice if it overlaps again,
					// as long as Scored below marks it.
					if (!other.gameObject.GetComponent<BallScript>().scored) {
						// The integer Random.Range excludes its upper bound, so the clip suffix is
						// 03 or 04.
						GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "basket-chain-scored-0"+Random.Range(3,5).ToString()) as AudioClip, transform.position, 1f,1f);
						player.shotsHit++;
						if (other.gameObject.GetComponent<BallScript>().bounces == 0 ) {
							// Captured before IncreaseFever so later checks can tell a shot that
							// started fever (false to true) from one made while fever was already
							// on (true to true).
							bool feverWasActive = GameState.Instance.feverActive;
							if(GameState.currentGameState == gameState.ChallengeGame || GameState.currentGameState == gameState.PracticeGame) {
								GameState.Instance.IncreaseCurrentPoints(1); 
								GameState.Instance.cleanShotText.GetComponent<UnityEngine.UI.Text>().text =  GameState.GetLocalisedString(29);
								GameState.Instance.StartCleanShotCoroutine(false);
								GameState.Instance.ShowScore(1, "+1", transform.position);
							}else if(GameState.currentGameState == gameState.TimeTrialGame) {
								GameState.Instance.IncreaseFever(1f); 
								// feverActive is read after IncreaseFever, so the shot that
								// triggers fever already pays 5 points and 5 timer units instead
								// of 3.
								GameState.Instance.IncreaseCurrentPoints(GameState.Instance.feverActive?5:3);
								player.gameTimer += GameState.Instance.feverActive?5:3;
								GameState.Instance.cleanShotText.GetComponent<UnityEngine.UI.Text>().text =  GameState.GetLocalisedString(29)+"\n+"+ (GameState.Instance.feverActive?"5":"3") + " " + GameState.GetLocalisedString(30);
								GameState.Instance.StartCleanShotCoroutine(!feverWasActive && GameState.Instance.feverActive);
								GameState.Instance.ShowScore(GameState.Instance.feverActive?5:3, "+"+(GameState.Instance.feverActive?5:3).ToString(), transform.position);
							}
							if(GameState.currentGameState == gameState.TimeTrialGame) {
								player.levelEnded = false;
								player.isLastShot = false;
							}
							player.cleanShots++;
							if(!feverWasActive && GameState.Instance.feverActive) {
								player.feverStarted++;
							}
							// Only shots made while fever was already on extend the streak, so the
							// shot that starts fever is not counted here.
							if(feverWasActive && GameState.Instance.feverActive) {
								player.feverShotsTotal++;
								player.feverShotsLongestCurrent++;
								if(player.feverShotsLongestCurrent > player.feverShotsLongest) {
									player.feverShotsLongest = player.feverShotsLongestCurrent;
								}
							}
							GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "diamond-pickup-03") as AudioClip, transform.position, 1f,1f);
							
							// Range 1 to 7. The loop rerolls until the value differs from the last
							// one, so the same crowd clip never plays twice in a row; clap clips
							// work the same way with 1 to 5.
							int sfx = Random.Range (1, 8);
							while(sfx == GameState.Instance.lastCrowdSfx) sfx = Random.Range (1, 8);
							GameState.Instance.lastCrowdSfx = sfx;
							int sfxclap = Random.Range (1, 6);
							while(sfxclap == GameState.Instance.lastClapSfx) sfxclap = Random.Range (1, 6);
							GameState.Instance.lastClapSfx = sfxclap;
							GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "crowd-0" + sfx) as AudioClip, transform.position,1f,1f);
							GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "clap-0" + sfxclap) as AudioClip, transform.position,1f, 0.8f);
						} else {
							// A shot that bounced gives 1 point in every mode and drops fever to
							// 0.
							GameState.Instance.IncreaseCurrentPoints(1);
							GameState.Instance.SetFever(0);
							GameState.Instance.ShowScore(1, "+1", transform.position);
							// Range 1 to 6, again rerolled to avoid repeating the previous
							// small-crowd clip.
							int sfx = Random.Range (1, 7);
							while(sfx == GameState.Instance.lastSmallCrowdSfx) sfx = Random.Range (1, 7);
							GameState.Instance.lastSmallCrowdSfx = sfx;
							GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "crowd-small-0" + sfx) as AudioClip, transform.position,1f, 0.8f);
						}
						
						
						
						
						
						other.gameObject.GetComponent<BallScript>().Scored();
						
						// Captures when no screenshot is ready yet, or when a slow-motion one is
						// missing while the camera follows the ball and this is not the last shot.
						// The coroutine runs on this component, so deactivating this object stops
						// it.
						if(!GameState.Instance.screenshotReady || (!GameState.Instance.slowmoScreenshotReady && GameState.Instance.followBall && !player.isLastShot)) {
							StartCoroutine(GameState.Instance.CaptureScreenshotToRenderTexture(0.3f, GameState.Instance.mainCamera.camera, true, true));
						}
						// Skipped while the basket is already moving, so two MoveBasket coroutines
						// never overlap.
						if(!GameState.Instance.basketMoving) {
							StartCoroutine(GameState.Instance.MoveBasket(Vector2.zero));
						}
					}
				}
		    }
		}
	}
	
}
