/*
 * A collectible coin that bobs around the point where it was enabled. Every 0.3 seconds it
 * activates one idle star from GameState's shared twinkle pool near itself. When a ball enters its
 * trigger, it plays a sound, adds one coin to the total and deactivates after 0.09 s.
 */
using UnityEngine;
using System.Collections;

public class CoinScript : MonoBehaviour {

	public Vector2 originalPos;

	float timer;
	float lifeTimer;
	float radius;
	float twinkleInterval = 0.3f;
	
	void Awake () {
		timer = 0.0f;
		lifeTimer = 0.0f;
		originalPos = transform.position;
		radius = GetComponent<CircleCollider2D>().radius * 0.7f;
	}

	void Start () {
	
	}

	void OnEnable()
	{
		timer = 0.0f;
		lifeTimer = 0.0f;
		// Re-read on each enable, so a reused coin bobs around wherever it was placed.
		originalPos = transform.position;
		radius = GetComponent<CircleCollider2D>().radius * 0.7f;
		GetComponent<CircleCollider2D>().enabled = true;
	}
	void Update () {

		timer += Time.deltaTime;
		lifeTimer += Time.deltaTime;
		transform.position = originalPos + new Vector2 (Mathf.Sin(timer*2) * 0.4f, Mathf.Sin (timer*2 + 90) * 0.1f);

		if (lifeTimer > twinkleInterval)
		{
			for (int i = 0; i < GameState.twinkleStarCount; i ++)
			{
				
				if (GameState.Instance.twinkleStars[i].gameObject.activeSelf == false)
				{
					GameState.Instance.twinkleStars[i].gameObject.transform.position = transform.position + new Vector3(Random.Range(-radius,radius), Random.Range (-radius,radius));
					GameState.Instance.twinkleStars[i].animSpeed = Random.Range(0.15f, 0.2f);
					GameState.Instance.twinkleStars[i].gameObject.SetActive(true);
					break;
				}
			}

			// Subtracting keeps the leftover time. If every star is busy, no star is added on that
			// tick.
			lifeTimer -= twinkleInterval;
				
		}
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if(other.gameObject.CompareTag("Ball"))
		{
			GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath  + "diamond-pickup-03") as AudioClip, transform.position, 1f, 1.2f);
			GameState.Instance.totalCoins ++;
			// Disabled at once so that contact during the 0.09 s delay is not counted again.
			GetComponent<CircleCollider2D>().enabled = false;
			StartCoroutine(RemoveCoin ());
		}
	}
	    
	IEnumerator RemoveCoin()
	{
		yield return new WaitForSeconds(0.09f);
		gameObject.SetActive(false);
	}	
}
