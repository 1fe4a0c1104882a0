/*
 * Animates and moves one bird. It alternates two frames of its type, drifts along direction, and
 * deactivates once it passes canvasWidth on the right. When time is paused it does nothing.
 */
using UnityEngine;

public class BirdScript : MonoBehaviour {

	public float flapSpeed = 0.3f;
	public Vector3 direction = Vector3.zero;
	public float speed = 2;
	SpriteRenderer sr;
	Sprite[] sprites;
	float life;
	public float offset;
	public int type;

	// Use this for initialization
	void Start () {

		sr = GetComponent<SpriteRenderer> ();
		sprites = Resources.LoadAll<Sprite> (GameState.spritesPath + "bird-01");
		sr.sprite = sprites [0];
		life = 0;
		offset = 0;
	}

	void OnEnable() {

		life = 0;
	}

	// Update is called once per frame
	void Update () {

		if (Time.deltaTime == 0) { return; }

		life += Time.deltaTime;
		// Alternates 0 and 1 every flapSpeed seconds; type 1 uses sprites 2 and 3.
		int flap = Mathf.FloorToInt (life / flapSpeed) % 2;

		sr.sprite = sprites [flap + type * 2];

		// On frames where flap is 1, the bird is also raised by 0.01.
		transform.position = transform.position + direction * speed * Time.deltaTime + new Vector3(0,1,0)*flap*0.01f;

		if (transform.position.x > GameState.canvasWidth) {

			gameObject.SetActive (false);
		}
	}
}
