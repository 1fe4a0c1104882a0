/*
 * Gives a ball sound and a controlled bounce when it hits the rim. A hit from above, with the
 * ball's center over the rim and above its top, stops the fall and pushes the ball up and back.
 * The upward force is capped by the ball's previous lift, and the hit may also start a screenshot
 * capture. Every ball hit picks a volume, but a clip plays at most once per 0.1 s per rim.
 */
using UnityEngine;

public class BasketRimScript : MonoBehaviour {

	float lastSoundTime = 0;
	
	static float soundGap = 0.1f; // min time between ball sounds
	
	// Use this for initialization
	void Start () {

		lastSoundTime = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter2D(Collision2D collision) {

		if (collision.gameObject.CompareTag ("Ball")) {
			
			float x = this.transform.position.x;
			float deltaX = GetComponent<BoxCollider2D>().size.x;
			Vector2 ballPosition = (Vector2)collision.gameObject.transform.position;
			float ballSizeX = collision.gameObject.GetComponent<CircleCollider2D>().radius; 
			float f = 0.4f;
			
			// The horizontal window is the rim's x plus or minus the box width and 40% of the ball
			// radius.
			if( collision.contacts[0].normal.y < 0 && ballPosition.x>x-ballSizeX*f-deltaX && ballPosition.x<x+ballSizeX*f+deltaX) {
				
				// Check if the ball is over the rim
				Collider2D col = gameObject.GetComponent<BoxCollider2D> ();
				
				if (ballPosition.y>=transform.position.y+col.bounds.extents.y+ballSizeX*0.5f) {

					collision.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(collision.gameObject.GetComponent<Rigidbody2D>().velocity.x*0.65f,0);
					
					// Example: relative speed 5 gives 225; if the last lift was 200, the cap 196
					// applies and is stored for the next bounce.
					float mag = Mathf.Clamp(collision.relativeVelocity.magnitude*45, 0, collision.gameObject.GetComponent<BallScript>().lastBounceMagnitude*0.98f);
					collision.gameObject.GetComponent<BallScript>().lastBounceMagnitude = mag;
					collision.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(-collision.gameObject.GetComponent<Rigidbody2D>().velocity.x*35,mag));
					
					if(!GameState.Instance.screenshotReady || (!GameState.Instance.slowmoScreenshotReady && GameState.Instance.followBall)) {
						
						StartCoroutine(GameState.Instance.CaptureScreenshotToRenderTexture(0.1f,GameState.Instance.mainCamera.camera, true, true));
					}
				}
			}

			// Example: speed 3 gives 0.55. A first bounce or a speed above 4 adds 0.5, capped at
			// 1, and the result is scaled by 0.4 when played.
			float volume = 0.1f + 0.9f*(Mathf.Clamp(collision.relativeVelocity.magnitude, 2, 4)-2)/2;

			if(collision.gameObject.GetComponent<BallScript>().bounces==0 || collision.relativeVelocity.magnitude>4) {

				volume = Mathf.Clamp (volume + 0.5f, 0, 1);
			}
			
			if(Time.time-lastSoundTime>soundGap) {
				
				lastSoundTime = Time.time;
				volume *= 0.4f;
				// Picks one of clips 1 to 5.
				GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "basket-rim-0" + Random.Range(1,6)) as AudioClip, transform.position, 1.0f, volume);
			}
		}
	}
}
