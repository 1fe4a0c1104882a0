/*
 * Runs one pickup sprite that gently wobbles its scale until a collider tagged "Ball" touches it.
 * On that touch it plays a sound, reports the pickup to GameState according to the letter code,
 * and hides itself, either after a short delay or after a grow-and-fade animation. OnEnable resets
 * the scale, colour and picked-up flag so the same object can be shown again after
 * SetActive(false).
 */
using UnityEngine;
using System.Collections;

public class LetterScript : MonoBehaviour {
	public Vector2 originalPos;
	public Vector2 originalScale;

	float timer;
	float speed;

	public int letter;

	/// <summary>
	/// Set on the first ball contact; it blocks any later trigger from counting the same pickup
	/// twice and stops the idle wobble.
	/// </summary>
	public bool pickedUp;


	SpriteRenderer sr;

	// Use this for initialization
	void Awake () {
		timer = 0;
		speed = 8;

		originalPos = transform.position;
		originalScale = transform.localScale;
		pickedUp = false;

		// Cached in Awake because OnEnable also uses it, and Awake runs before OnEnable.
		sr = GetComponent<SpriteRenderer>();
	}
	void Start () {
	}

	void OnEnable()
	{
		timer = 0;
		originalPos = transform.position;
		// Undoes both the wobble and the enlargement left by RemoveDiamond.
		transform.localScale = originalScale;
		pickedUp = false;

		sr.color = Color.white;
	}

	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;

		if (!pickedUp)
		{
			// With speed 8 the wobble repeats every 2π/8 ≈ 0.79 s; at timer 0 the x offset is
			// sin(-π/4)*0.1 ≈ -0.071 and the y offset is 0.1, so the two axes do not peak
			// together.
			transform.localScale = originalScale + new Vector2 (Mathf.Sin (timer*speed - Mathf.PI/4),Mathf.Cos (timer*speed))*0.1f;
		}
		
	}

	void OnTriggerEnter2D(Collider2D other) 
	{
		if ((!pickedUp)&&(other.gameObject.CompareTag("Ball")))
		{
			GameState.Instance.PlayClipAtPoint (Resources.Load (GameState.sfxPath + "diamond-03") as AudioClip, transform.position, 1f, 1.2f);
			
			// Codes: 0 or more is a letter index for the player, -1 a cup, -2 a diamond worth 1,
			// -3 a diamond worth 5; any other negative code only plays the sound.
			if (letter>=0)
			{
				GameState.Instance.player.LetterPickedUp(letter);
				StartCoroutine(RemoveLetter());
			}
			else if (letter==-1)
			{
				GameState.Instance.CupPickedUp ();
				StartCoroutine(RemoveLetter());
			}
			else if (letter==-2)
			{
				GameState.Instance.DiamondPickedUp(1);
				StartCoroutine(RemoveDiamond());
			}
			else if (letter==-3)
			{
				GameState.Instance.DiamondPickedUp(5);
				StartCoroutine(RemoveDiamond());
			}
			pickedUp = true;
		}
	}

	IEnumerator RemoveLetter()
	{
		yield return new WaitForSeconds (0.09f);
		gameObject.SetActive(false);
	}

	IEnumerator RemoveDiamond()
	{
		transform.localScale = originalScale;
		// Unscaled time keeps the 0.3 s grow-and-fade at the same pace when Time.timeScale is
		// lowered or zero.
		float startTime = Time.unscaledTime;
		float slideInTime = 0.3f;
		float targetScale = 15f;
		
		while ((Time.unscaledTime - startTime) < slideInTime) 
		{
			float t = GameState.QuadEaseIn((Time.unscaledTime - startTime), 0, 1, slideInTime);
			transform.localScale = Vector2.Lerp (originalScale, new Vector2(targetScale, targetScale), t);
			sr.color = Color.Lerp (Color.white, new Color (1,1,1,0), t);
			yield return null;
		}
		gameObject.SetActive (false);
	}
}
