/*
 * Makes the car dip when a ball hits it and plays a hit sound whose volume follows impact speed,
 * then eases the car back up each frame.
 */
using UnityEngine;

public class CarScript : MonoBehaviour {

	private float lastSoundTime;
	private static float soundGap = 0.1f;
	public GameObject car;

	// Use this for initialization
	void Start () {
		lastSoundTime = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		if (car.transform.localPosition.y < 0) {
			car.transform.localPosition = new Vector2(car.transform.localPosition.x, Mathf.Lerp(car.transform.localPosition.y, 0, Time.deltaTime * 10));
		}
	}

	void OnCollisionEnter2D(Collision2D collision) {
		// Hits arriving within soundGap of the last sound are ignored entirely, so the car also
		// does not dip.
		if (collision.gameObject.CompareTag("Ball") && (Time.time - lastSoundTime > soundGap)) {
			car.transform.localPosition = new Vector2(car.transform.localPosition.x, -0.15f);
			// At relative speed 7.5 with an unscored ball: 7.5/15 = 0.5, times 1, then times 0.3
			// gives 0.15.
			float vol = (collision.gameObject.GetComponent<BallScript>().scored ? 0.75f : 1f) * Mathf.Clamp(collision.relativeVelocity.magnitude / 15, 0.2f, 1);
			vol *= 0.3f;
			GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "car-hit") as AudioClip, transform.position, 1, vol);
			lastSoundTime = Time.time;
		}
	}
}
