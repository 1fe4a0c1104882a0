/*
 * Drives one thrown ball from launch until it is retired. Each time the ball is enabled it reloads
 * the basket's dead-zone edges and resets its state. Update then ages it, decides a miss early
 * when it leaves a side zone or cannot rebound to basket height, moves its shadow and spawns float
 * particles from a shared pool in GameState. Missed, Scored and Decided each settle the ball once
 * through the decided flag, move it to the DecidedBall layer and update the game's undecided-ball
 * count. Settling also cuts the remaining life so the ball disappears a few seconds later.
 * Collisions play per-ball sounds and change the sprite or stick the ball for some ball ids.
 */
using UnityEngine;
using System.Collections;

public class BallScript : MonoBehaviour {

	PlayerScript player;

	public GameObject shadow;
	public GameObject fire;

	public float life = 0; // life
	public float highestPoint = 0; // saves the highest point of the ball ever
	public int bounces = 0; // counts how many times the ball has bounced in any solid
	Vector2 thisPos; // last frame of the position of the ball
	public Vector2 prevPos; // the frame before of the position of the ball

	float maxLife = 10; // life limit of the ball before despawning if not scored or missed
	float decidedLife = 3; // life subtracted from maxLife when it is missed or scored

	public bool scored = false; // flag to know if the ball has scored
	public bool missed = false; // flag to know if the ball has missed
	public bool decided = false; // flag to know if the ball has been decided
	
	public float bounciness;
	public bool legit = false;

	float deadRight; // right x value of the missed zone
	float deadLeft; // left x value of the missed zone
	float deadBottom; // bottom y value of the missed zone
	float basketPosY; // y value of the basket position

	/// <summary>
	/// Starts at positive infinity so the first rim or backboard lift is not capped; the rim
	/// scripts store each applied upward force here and cap the next at 98% of it.
	/// </summary>
	public float lastBounceMagnitude = float.PositiveInfinity; // magnitude of the last time the ball was bounced

	static float soundGap = 0.1f; // min time between sound of two instances of the ball
	float lastSoundTime = 0;

	float nextParticleTime; // time of the next particle creation
	public bool particlesOn;
	public bool gravityOn;
	public bool rotateOn;
	public bool scalingOn;
	public velocityType velocityType;
	public float particleBounciness;
	
	/// <summary>
	/// Caches the player and the collider material's bounciness, which the rebound prediction in
	/// Update uses, and puts the ball on the UndecidedBall layer.
	/// </summary>
	void Awake() {

		player = GameObject.FindWithTag("Player").GetComponent<PlayerScript> ();
		bounciness = GetComponent<CircleCollider2D> ().sharedMaterial.bounciness;
		gameObject.layer = LayerMask.NameToLayer ("UndecidedBall");
		nextParticleTime = Time.time;
	}
	
	// Use this for initialization
	void Start () {

		lastSoundTime = 0;
	}

	/// <summary>
	/// Runs on every enable, so a ball that Update deactivated can come back with fresh state: dead
	/// zones and basket height are read again from the current basket, and flags, counters and
	/// highest point are reset.
	/// </summary>
	void OnEnable() {

		deadRight = GameState.Instance.player.basket.GetComponent<BasketScript>().deadzoneRight.position.x;
		deadLeft = GameState.Instance.player.basket.GetComponent<BasketScript>().deadzoneLeft.position.x;
		deadBottom = GameState.Instance.player.basket.GetComponent<BasketScript>().deadzoneBottom.position.y;
		basketPosY = player.basket.GetComponent<BasketScript>().basketPos.position.y;
		highestPoint = GameState.Instance.floor.position.y;

		life = 0;
		bounces = 0;
		thisPos = transform.position;
		prevPos = thisPos;

		scored = false;
		missed = false;
		decided = false;
		legit = false;
		lastBounceMagnitude = float.PositiveInfinity;

		shadow.SetActive (true);

		shadow.transform.position = new Vector2 (transform.position.x, GameState.Instance.floor.position.y);
		shadow.transform.rotation = Quaternion.identity;
		// Shadow width shrinks with height: y = 0 gives 1 - 3/6 = 0.5, and y = 3 or higher gives
		// 0.
		shadow.transform.localScale = new Vector3 (1.0f-Mathf.Clamp((transform.position.y+3.0f)/6.0f, 0, 1), 1.0f/transform.localScale.y, 1);

		fire.SetActive (GameState.Instance.feverActive);

		// Ball id 58 waits up to one extra random second before its first particle.
		nextParticleTime= Time.time + 0.2f + (GameState.currentBallId==58 ? Random.value : 0);
	}

	void OnDisable() {

		shadow.SetActive (false);
	}

	public void Missed() {

		// Only the first settlement of a ball can end the game or start the missed-shot coroutine.
		if (!decided) {

			if(GameState.currentGameState==gameState.ChallengeGame) {

				GameState.Instance.EndGame();

			} else {

				// Outside challenge games the round ends only on the last shot, with no other
				// undecided ball left and the player neither aiming nor past the level end.
				if(!player.aiming && !player.levelEnded && GameState.Instance.undecidedBallCount<=1 && player.isLastShot) {
					
					GameState.Instance.StartMissedShotCoroutine();
					GameState.Instance.EndGame();
					
				} else {
					
					GameState.Instance.StartMissedShotCoroutine();
				}
			}
		}

		missed = true;
		decided = true;
		gameObject.layer = LayerMask.NameToLayer ("DecidedBall");
		// Life becomes 10 - 3 = 7, so Update deactivates the ball about 3 seconds later.
		life = maxLife-decidedLife;

		if (GameState.Instance) {
			
			GameState.Instance.undecidedBallCount -= 1;

			// A time-trial miss costs one point, clears fever and shows "-1" at the ball through
			// MissedScore.
			if(GameState.currentGameState==gameState.TimeTrialGame)
			{
				GameState.Instance.IncreaseCurrentPoints(-1);
				GameState.Instance.SetFever(0);
			}

			MissedScore();
		}
	}

	/// <summary>
	/// Settles the ball without any score or miss effect. The undecided count drops only once, but
	/// life is cut to 7 even if the ball was already decided.
	/// </summary>
	public void Decided() {
		
		if (!decided && GameState.Instance != null) {
			GameState.Instance.undecidedBallCount -= 1;
			decided = true;
			gameObject.layer = LayerMask.NameToLayer ("DecidedBall");
		}
		
		life = maxLife-decidedLife;
	}

	// Update is called once per frame
	void Update () {

		life += Time.deltaTime;

		// Past maxLife the ball is retired. An unresolved, unscored ball is first counted as a
		// miss, then the live ball count drops and the object is deactivated.
		if (life > maxLife) {

			if(!decided && !scored) {
				Missed();
			}
			if(!decided && GameState.Instance) {

				GameState.Instance.undecidedBallCount -= 1;
			}
			if(GameState.Instance) {
				
				GameState.Instance.currentBallCount -= 1;
			}
			gameObject.SetActive(false);

		} else {

			if (!decided) {

				// A ball counts as missed past a side dead zone only while still moving outward
				// (&& binds tighter than ||).
				if(transform.position.x>deadRight && GetComponent<Rigidbody2D>().velocity.x>0 || transform.position.x<deadLeft && GetComponent<Rigidbody2D>().velocity.x<0) {

					Missed();
				} else if(transform.position.y<deadBottom) {

					// Check where this ball is going to bounce
					if(GetComponent<Rigidbody2D>().velocity.y<0) {

						float dist = transform.position.y-GameState.Instance.floor.position.y;
						float h = (GetComponent<Rigidbody2D>().velocity.y*GetComponent<Rigidbody2D>().velocity.y)/(2*Mathf.Abs(Physics2D.gravity.y));
						float dist2 = h+dist;
						float v = Mathf.Sqrt(2*Mathf.Abs(Physics2D.gravity.y)*dist2) * bounciness;
						float time =  v/Mathf.Abs(Physics2D.gravity.y);

						float maxReachBounce = (time * v)/2 + GameState.Instance.floor.position.y;
						if(maxReachBounce<basketPosY) {
							
							Missed();
						}
						
					
					} 
				}
			}

			// Shifts the two-frame position history before reading this frame's position.
			prevPos = thisPos;
			thisPos = transform.position;

			shadow.transform.position = new Vector2 (transform.position.x, GameState.Instance.floor.position.y);
			shadow.transform.rotation = Quaternion.identity;
			shadow.transform.localScale = new Vector3 (1.0f-Mathf.Clamp((transform.position.y+3.0f)/6.0f, 0, 1), 1.0f/transform.localScale.y, 1);

			// Save the max height
			if(thisPos.y > highestPoint) {

				highestPoint = thisPos.y;
			}

			if(particlesOn) {
				
				if(Time.time>nextParticleTime) {

					// Takes the first inactive particle from the shared pool, so at most one
					// spawns per due time. If all particles are active, nextParticleTime stays the
					// same and the next frame tries again.
					for(int i=0;i<GameState.ballFloatParticlesCount;i++) {

						if(!GameState.Instance.ballFloatParticles[i].gameObject.activeSelf) {

							// Ball 58 spawns particles below its center; every other ball spawns
							// them above.
							float localY = GameState.currentBallId==58 ? -0.5f : 0.5f;
							GameState.Instance.ballFloatParticles[i].gameObject.transform.position = transform.position+new Vector3(0,localY, 0);

							float deltaLife = 0;

							if(GameState.currentBallId==8 || GameState.currentBallId==18 || GameState.currentBallId==43) {
								deltaLife = -0.7f;
							} 
							
							if(GameState.currentBallId==11) {
								deltaLife = 1;
							}

							if(GameState.currentBallId==59) {
								deltaLife = 0.5f;
							}

							if(GameState.currentBallId==62 || GameState.currentBallId==64) {
								deltaLife = 1;
							}

							// Lifetime is 1.3 to 1.7 s plus the per-ball change; ids 8, 18 and 43
							// get 0.6 to 1.0 s.
							GameState.Instance.ballFloatParticles[i].maxLife = Random.Range(1.3f,1.7f) + deltaLife;
							GameState.Instance.ballFloatParticles[i].gravityOn = gravityOn;
							GameState.Instance.ballFloatParticles[i].rotateOn = rotateOn;
							GameState.Instance.ballFloatParticles[i].scalingOn = scalingOn;
							GameState.Instance.ballFloatParticles[i].velocityType = velocityType;
							GameState.Instance.ballFloatParticles[i].particleBounciness = particleBounciness;
							GameState.Instance.ballFloatParticles[i].gameObject.SetActive(true);

							// Per-ball gap until the next particle; the default gap is 0.2 to 0.3
							// s.
							if(GameState.currentBallId==8) {

								nextParticleTime= Time.time + Random.Range(0.2f,0.9f);
							} else if(GameState.currentBallId==11) {

								nextParticleTime= Time.time + Random.Range(0.4f,1f);
							} else if(GameState.currentBallId==2 || GameState.currentBallId==14) {

								nextParticleTime= Time.time + Random.Range(0.3f,0.8f);
							} else if(GameState.currentBallId==18) {

								nextParticleTime= Time.time + Random.Range(0.05f,0.1f);
							} else if(GameState.currentBallId==33) {

								nextParticleTime= Time.time + Random.Range(0.4f,1f);
							} else if(GameState.currentBallId==58) {

								nextParticleTime= Time.time + Random.Range(1.8f,3.0f);
							} else {

								nextParticleTime= Time.time + Random.Range(0.2f,0.3f);
							}

							break;
						}
					}
				}
			}
		}

		
		// Copies the ball's rotation to the fire with the z angle negated.
		fire.transform.rotation = Quaternion.Euler (new Vector3 (transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, -transform.rotation.eulerAngles.z));
	}
	
	public void Scored() {

		scored = true;
		// ScoredLayer delays the layer switch by 0.5 s and skips it if scored was cleared in the
		// meantime. Life is cut to 7, so the ball leaves about 3 s after scoring.
		StartCoroutine(ScoredLayer());
		if (!decided) {

			GameState.Instance.undecidedBallCount -= 1;
			decided = true;
		}

		life = maxLife-decidedLife;
	}

	public IEnumerator ScoredLayer() {

		yield return new WaitForSeconds (0.5f);

		if (scored) {
			
			gameObject.layer = LayerMask.NameToLayer ("DecidedBall");
		}
	}

	void OnCollisionEnter2D(Collision2D collision) {

		if (!collision.gameObject.CompareTag ("Chain")) {

			if (Time.time - lastSoundTime > soundGap) {
				
				// Example: after 2 bounces at impact speed 6, volume is 0.6 × 0.4 = 0.24.
				float volumeBounces = Mathf.Clamp (1 - ((float)bounces * 0.2f), 0.2f, 1.0f); // The more bounces the ball does, the smaller is the sound
				float volumeImpact = Mathf.Clamp (collision.relativeVelocity.magnitude / 15.0f, 0.2f, 1.0f); // The higher the impact the bigger is the sound
				float volume = volumeBounces * volumeImpact;

				// Impacts slower than 3 are silent but still count as a bounce.
				if (collision.relativeVelocity.magnitude < 3) {

					volume = 0;
				}

				// Bounces are counted only when the sound gap has passed, so chain contacts and
				// contacts within 0.1 s of the last counted one are not added.
				bounces++;
				lastSoundTime = Time.time;
				// Clip names use the ball id padded to two digits. Integer Random.Range excludes
				// its upper bound, so the suffix is 1 or 2; ball 28 hitting the environment uses
				// 3.
				if (volume > 0 && GameState.currentBallId>=1 && GameState.currentBallId<=76) {

					if(GameState.currentBallId==28 && collision.gameObject.CompareTag("Environment")) {
						
						GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "ball" + GameState.currentBallId.ToString("D2") + "-3") as AudioClip, transform.position, 1, volume);
					} else {

						GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "ball" + GameState.currentBallId.ToString("D2") + "-" + Random.Range(1,3)) as AudioClip, transform.position, 1, volume);
					}

				}
			}
			
			// Balls 54 and 28 stick at their first environment hit. They become kinematic, lose
			// their collider, turn upright, sit 0.425 above the contact point and are parented to
			// a car's object when the hit object has a CarScript.
			if(GameState.currentBallId==54) {
				
				if(collision.gameObject.CompareTag("Environment")) {
					
					GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.spritesPath + "ball" + GameState.currentBallId.ToString("D2") + "-2");
					
					
					GetComponent<Rigidbody2D>().isKinematic = true;
					gameObject.GetComponent<CircleCollider2D>().enabled = false;
					gameObject.transform.localRotation = Quaternion.identity;
					transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y+0.425f, transform.position.z);
					if(collision.gameObject.GetComponent<CarScript>()!=null) {
						transform.parent = collision.gameObject.GetComponent<CarScript>().car.transform;
					}
				} else {
					
					GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.spritesPath + "ball" + GameState.currentBallId.ToString("D2") + "-1");
				}
			} else if(GameState.currentBallId==56) {
				
				// Ball 56 alternates between its base sprite and its -1 sprite with each counted
				// bounce.
				GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.spritesPath + "ball" + GameState.currentBallId.ToString("D2") + (bounces%2==0 ?  string.Empty : "-1"));
			} else if(GameState.currentBallId==28 && collision.gameObject.CompareTag("Environment")) {

				GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(GameState.spritesPath + "ball" + GameState.currentBallId.ToString("D2") + "-1");
				GetComponent<Rigidbody2D>().isKinematic = true;
				gameObject.GetComponent<CircleCollider2D>().enabled = false;
				gameObject.transform.localRotation = Quaternion.identity;
				transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y+0.425f, transform.position.z);
				if(collision.gameObject.GetComponent<CarScript>()!=null) {
					transform.parent = collision.gameObject.GetComponent<CarScript>().car.transform;
				}
			}
		}
	}

	/// <summary>
	/// Only time-trial games show the "-1" popup.
	/// </summary>
	public void MissedScore() {

		if(GameState.currentGameState==gameState.TimeTrialGame)
		{
			GameState.Instance.ShowScore(-1, "-1", transform.position);
		}
	}
}
