/*
 * Plays a throttled hit sound when a ball touches the board. It also lifts a ball that lands on
 * top: the fall stops, the horizontal speed drops to 60%, and the same upward force rule as the
 * rim applies, with no sideways push.
 */
using UnityEngine;

public class BasketballWoodScript : MonoBehaviour {

	float lastSoundTime = 0;

	public string hitSfx;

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

			if(Time.time-lastSoundTime>soundGap) {
				
				// Speed 3 gives 0.2 + 0.8 × 0.5 = 0.6.
				float volume = 0.2f + 0.8f*(Mathf.Clamp(collision.relativeVelocity.magnitude, 2, 4)-2)/2;
				GameState.Instance.PlayClipAtPoint((Resources.Load(GameState.sfxPath + hitSfx)) as AudioClip, transform.position, 1.0f, volume);
				lastSoundTime = Time.time;
			}
		}
		if (collision.gameObject.CompareTag ("Ball")) {
			
			float x = this.transform.position.x;
			float deltaX = GetComponent<BoxCollider2D>().size.x;
			
			if( collision.contacts[0].normal.y < 0) {
				
				Vector2 ballPosition = (Vector2)collision.gameObject.transform.position;
				float ballSizeX = collision.gameObject.GetComponent<CircleCollider2D>().radius; 
				// The window is wider than the rim's, at 55% of the ball radius plus the box
				// width.
				if(ballPosition.x>x-ballSizeX*0.55f-deltaX && ballPosition.x<x+ballSizeX*0.55f+deltaX) {
					
					// Check if the ball is over the rim
					Collider2D col = gameObject.GetComponent<BoxCollider2D> ();
					
					if (ballPosition.y>=transform.position.y+col.bounds.extents.y+ballSizeX*0.5f) {
						

						collision.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(collision.gameObject.GetComponent<Rigidbody2D>().velocity.x*0.6f,0);
						
						// Caps the lift at 98% of the previous one and stores it on the ball.
						float mag = Mathf.Clamp(collision.relativeVelocity.magnitude*45, 0, collision.gameObject.GetComponent<BallScript>().lastBounceMagnitude*0.98f);
						collision.gameObject.GetComponent<BallScript>().lastBounceMagnitude = mag;
						collision.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(0,mag));
					}
				}
			}
		}
	}
}
