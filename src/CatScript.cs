/*
 * Shows a screaming cat sprite when a ball enters the trigger, plays a random cat sound and
 * reverts to the calm sprite after one to two seconds.
 */
using UnityEngine;

public class CatScript : MonoBehaviour {

	private SpriteRenderer sr;
	private Sprite[] sprites;

	private bool screaming;
	private float screamTimer;

	// Use this for initialization
	void Start () {
		screaming = false;
		screamTimer = 0f;
		triggerCount = 0;
		sr = GetComponent<SpriteRenderer>();
		sprites = Resources.LoadAll<Sprite>(GameState.spritesPath + "cats");
		sr.sprite = sprites[0];
	}
	
	// Update is called once per frame
	void Update () {
		if (screaming) {
			screamTimer -= Time.deltaTime;
			if (screamTimer <= 0) {
				sr.sprite = sprites[0];
				screaming = false;
				screamTimer = 0f;
			}
		}
	}

	private int triggerCount;
	void OnTriggerEnter2D(Collider2D other) {
		// Every entry decrements the counter, so after a scream the fifth following entry (5 down
		// to 0) is the earliest that can trigger again.
		triggerCount--;
		if (other.gameObject.CompareTag("Ball") && !screaming && triggerCount <= 0) {
			triggerCount = 5;
			sr.sprite = sprites[1];
			screaming = true;
			screamTimer = Random.Range(1f, 2f);
			float vol = 0.1f + (other.gameObject.GetComponent<BallScript>().scored ? 0f : 0.2f);
			// The integer Random.Range excludes its maximum, so this picks 1 to 3, formatted as
			// "01" to "03".
			GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "cat-" + string.Format("{0:D2}", Random.Range(1, 4))) as AudioClip, transform.position, 1, vol);
		}
	}
}
