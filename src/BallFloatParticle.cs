/*
 * A pooled sprite particle: each time it is enabled it picks a starting velocity from
 * velocityType, then every frame it moves, pulses, spins and falls until lifeTimer passes maxLife
 * and it deactivates itself. The floor height, read once in Start, is the landing line for both
 * gravity and the falling sway. On expiry it puts back the sprite captured in OnEnable, so a
 * particle that switched to its landing sprite shows its first sprite when reused.
 */
using UnityEngine;

public class BallFloatParticle : MonoBehaviour 
{
	private SpriteRenderer sr;
	private float lifeTimer;
	
	public float maxLife;
	public float baseScale;
	public bool gravityOn;
	public bool rotateOn;
	public bool scalingOn;
	public velocityType velocityType;
	public float particleBounciness;
	public Vector3 velocity;
    public Sprite finalParticleSprite;

    private float offset;

    public Sprite originalParticleSprite;

    private Vector3 direction;

	private float rotationSpeed;
    private float floor_y;
	
	void Start()
	{
		floor_y = GameState.Instance.floor.position.y;
	}
	
	void OnEnable ()
	{
		// OnEnable runs on every reactivation, so these values are reset each time the particle is
		// reused.
		sr = GetComponent <SpriteRenderer> ();

        originalParticleSprite = sr.sprite;

        offset = Random.value;
        lifeTimer = 0;

		// Set velocity depending on setting 'velocityType'
		if (velocityType == velocityType.UpOnly) {
			velocity = new Vector3 (0f, Random.Range (1f, 2f), 0f) * 1f;
		} else if (velocityType == velocityType.UpWideSmallPush) {
			// Mathf.Sign of a random value picks left or right, so the horizontal speed is 0.3 to
			// 3 in either direction.
			velocity = new Vector3 (Mathf.Sign (Random.Range (-1f, 1f)) * Random.Range (0.3f, 3f), Random.Range (1f, 2f), 0f) * 1f;
		} else if (velocityType == velocityType.UpWideStrongPush) {
			velocity = new Vector3 (Mathf.Sign (Random.Range (-1f, 1f)) * Random.Range (0.3f, 1f), Random.Range (1f, 3f), 0f) * 3f;
		} else if (velocityType == velocityType.UpSin) {
			velocity = new Vector3 (Mathf.Sin ((lifeTimer + offset) * 10f), Random.Range (1f, 2f), 0f) * 1f;
		} else if (velocityType == velocityType.DropPush) {
			velocity = new Vector3 (0f, -10f, 0f) * 1f;
		} else {
			velocity = new Vector3 ();
			offset = Mathf.Clamp (offset, 0.5f, 1f);
		}

		// Spin runs against horizontal motion: velocity.x of 2 gives -200 degrees per second.
		rotationSpeed = -velocity.x * 100f;

		transform.localScale = Vector2.one * baseScale;

		transform.rotation = Quaternion.identity;
	}

	void Update()
	{
		lifeTimer += Time.deltaTime;
		if (lifeTimer > maxLife) {
            sr.sprite = originalParticleSprite;
            // The rest of Update still runs this frame after deactivation.
            gameObject.SetActive (false);
		}

		if (velocityType != velocityType.Stationary) {
			transform.position += velocity * Time.deltaTime;
		}

		// Particle scaling
		if (scalingOn) {
			float scale = baseScale + Mathf.Sin ((Time.time + offset) * 10f) * 0.2f;
			transform.localScale = Vector2.one * scale;
		}

		// Particle rotating
		if (rotateOn) {
			transform.Rotate (Vector3.forward * Time.deltaTime * rotationSpeed);
		}

		// Particle gravity
		if (gravityOn) {
			velocity = new Vector3 (velocity.x, velocity.y + Physics2D.gravity.y * Time.deltaTime, 0f);
			// Checks where the next step would land, so the particle stops at the floor instead of
			// passing below it.
			if (transform.position.y + velocity.y * Time.deltaTime < floor_y) {
				// Bouncing flips and damps the vertical speed: with bounciness 0.5, -4 becomes 2;
				// once under 1 the particle settles.
				if (Mathf.Abs (velocity.y) < 1f || particleBounciness == 0f) {
					gravityOn = false;
					rotateOn = false;
					velocity = Vector3.zero;
                    transform.position = new Vector3(transform.position.x, floor_y, 0f);
                    if (finalParticleSprite != null)
                    {
                        sr.sprite = finalParticleSprite;
                    }
                } else {
					velocity = new Vector3 (velocity.x, -velocity.y * particleBounciness, 0f);
				}
			}
		}

		// Moving sice to side
		if (velocityType == velocityType.UpSin) {
			velocity = new Vector3 (Mathf.Sin ((lifeTimer + offset) * 10f * (offset / 2f)), velocity.y, 0f) * 1f;
		}

		// Moving sice to side
		if (velocityType == velocityType.FallSinSlow) {
			float sin = Mathf.Sin ((lifeTimer + offset) * 10f * (offset / 2f));
			// Negating the absolute sine keeps it always sinking while it sways side to side,
			// tilting up to 30 degrees.
			velocity = new Vector3 (sin, -Mathf.Abs(sin), 0f) * 2f;
			if (transform.position.y + velocity.y * Time.deltaTime < floor_y) {
                velocity = Vector3.zero;
                if (finalParticleSprite != null)
                {
                    sr.sprite = finalParticleSprite;
                }
                transform.position = new Vector3(transform.position.x, floor_y, 0f);
            } else {
				transform.rotation = Quaternion.Euler (new Vector3 (0f, 0f, sin * 30f));
			}
		}
	}
}
