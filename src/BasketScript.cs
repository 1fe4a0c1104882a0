/*
 * Runs the basket's display and decorations. The basket hides itself on Awake, and Start sets up
 * the scoreboard and timer for the current mode. Every frame it mirrors GameState into the wind
 * arrows, fever bars and fire, moves the floor shadow, and flips a mouse sprite between two frames
 * when ball 55 is selected.
 */
using UnityEngine;

public class BasketScript : MonoBehaviour {

	public SpringJoint2D spring1;
	public SpringJoint2D spring2;
	public float shadowOffsetX;

	public GameObject feverBar1, feverBar2;
	public GameObject windBar, windContainer;
	public GameObject windArrow1,windArrow2, windArrow3;

	public GameObject desk;
	public GameObject mouse;
	float mouseTimer;
	int mouseState;
	
	public Transform ballPos;
	public Transform basketPos;
	public Transform deadzoneRight;
	public Transform deadzoneLeft;
	public Transform deadzoneBottom;
	public Transform shadow;
	public Transform boundary1, boundary2;

	public GameObject scoreBoard;
	public GameObject timerTextDigit1,timerTextDigit2;

	public GameObject fire;

	void Awake() {

		// The shadow's editor offset is captured before the basket deactivates itself.
		shadowOffsetX = shadow.localPosition.x;
		gameObject.SetActive (false);
		mouseTimer = Time.time + Random.Range (0.5f, 3);
		mouseState = 0;
	}

	// Use this for initialization
	void Start () {

		Init ();
		UpdateShadow ();
	}

	public void Init() {

		if(GameState.currentGameState==gameState.TimeTrialGame) {
			
			scoreBoard.SetActive(true);
			timerTextDigit1.SetActive(true);
			timerTextDigit2.SetActive(true);
		} else {
			
			scoreBoard.SetActive(false);
			timerTextDigit1.SetActive(false);
			timerTextDigit2.SetActive(false);
		}

		mouse.SetActive (GameState.currentBallId == 55);
		// The mouse sprite sheet is indexed by mouseState, which is always 0 or 1.
		mouse.GetComponent<SpriteRenderer> ().sprite = Resources.LoadAll<Sprite> (GameState.spritesPath + "mouse01") [mouseState];
	}

	// Update is called once per frame
	void Update () {

		if (GameState.Instance.windSpeed != 0) {
			
			if (!windContainer.activeSelf) {

				windContainer.SetActive (true);
			}

			// Wind as a fraction of the maximum lights the arrows at thresholds above 0, 0.4 and
			// 0.7. Half of maximum lights two arrows; the container's x scale flips the arrows for
			// negative wind.
			float windAmount = GameState.Instance.windSpeed != 0 ? GameState.Instance.windSpeed / GameState.maxWindSpeed : 0;
			
			windContainer.transform.localScale = GameState.Instance.windSpeed>0 ? Vector3.one : new Vector3(-1,1,1);
			
			windArrow1.GetComponent<SpriteRenderer> ().color = Mathf.Abs (windAmount) > 0 ? Color.white : new Color(1,1,1,0.15f);
			windArrow2.GetComponent<SpriteRenderer> ().color = Mathf.Abs (windAmount) > 0.4f ? Color.white : new Color(1,1,1,0.15f);
			windArrow3.GetComponent<SpriteRenderer> ().color = Mathf.Abs (windAmount) > 0.7f ? Color.white : new Color(1,1,1,0.15f);
		} else {

			if (windContainer.activeSelf) {
			
				windContainer.SetActive (false);
			}
		}

		// Bar height is fever divided by feverMax.
		feverBar1.transform.localScale = new Vector3 (feverBar1.transform.localScale.x, GameState.Instance.fever / GameState.feverMax, 1);
		feverBar2.transform.localScale = new Vector3 (feverBar2.transform.localScale.x, GameState.Instance.fever / GameState.feverMax, 1);

		UpdateShadow ();

		if(GameState.Instance.feverActive) {
			
			if(!fire.activeSelf) {
				
				fire.SetActive(true);
			}
		} else {
			
			if(fire.activeSelf) {
				
				fire.SetActive(false);
			}
		}

		// Flips the mouse frame at random 0.5 to 3 s intervals.
		if (Time.time > mouseTimer) {

			mouseTimer = Time.time + Random.Range (0.5f, 3);
			mouseState++;
			if(mouseState>1) { mouseState = 0; }
			mouse.GetComponent<SpriteRenderer>().sprite = Resources.LoadAll<Sprite>(GameState.spritesPath + "mouse01")[mouseState];
		}
	}

	public void UpdateShadow() {
		
		// Shadow
		shadow.transform.position = new Vector2 (transform.position.x + shadowOffsetX, GameState.Instance.floor.position.y);
		shadow.transform.rotation = Quaternion.identity;
		// The clamp stops at 0.7, so the basket's shadow keeps at least 0.3 of its width: y = 0
		// gives 0.5, and y = 3 gives 0.3.
		shadow.transform.localScale = new Vector3 (1.0f-Mathf.Clamp((transform.position.y+3.0f)/6.0f, 0f, 0.7f), 1, 1);
	}

	void FixedUpdate() {

	}
}
