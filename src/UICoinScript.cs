/*
 * Drives a falling diamond icon that has a Rigidbody2D. Init zeroes its lifetime and velocity and
 * picks its sprite. Update hides the icon once it falls below half the screen height, and a hard
 * collision or that exit plays one diamond sound. The sound is rate-limited through the shared
 * GameState.Instance.lastUICoinSoundTime, so sounds triggered by icons of any script stay at least
 * 0.05 s apart.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityToolbag;

public class UICoinScript : MonoBehaviour
{
	float life;
	public float maxLife = 0.8f;
	public bool soundPlayed;
	
	public float pitch = 1f;
	
	void Awake()
	{
		Init ();
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	public void Init()
	{
		life = 0;
		soundPlayed = false;
		gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		// With probability of about 0.3 the red variant is chosen, but only once the piggy bank is
		// unlocked; otherwise the plain diamond sprite is used.
		Sprite sprite = Resources.Load<Sprite>(GameState.spritesPath + "diamond" + (UnityEngine.Random.value > 0.7f ? GameState.Instance.piggyBankUnlocked ? "-red" : string.Empty : string.Empty));
		gameObject.GetComponent<Image>().sprite = sprite;
	}
	
	// Update is called once per frame
	void Update ()
	{
		life += Time.deltaTime;
		
		if (life >= maxLife && !soundPlayed)
		{
		}
		
		if (transform.localPosition.y < -Screen.height/2f && !soundPlayed)
		{
			if (Time.time - GameState.Instance.lastUICoinSoundTime > 0.05f)
			{
				GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "diamond-03") as AudioClip,
				                                               transform.position,
				                                               1f,
				                                               1f);
				GameState.Instance.lastUICoinSoundTime = Time.time;
				soundPlayed = true;
			}
			// The icon is deactivated even when the sound was throttled, so some exits are silent.
			gameObject.SetActive(false);
		}
	}
	
	void OnCollisionEnter2D(Collision2D collision)
	{
		float f = Mathf.Clamp(collision.relativeVelocity.magnitude, 0f, 1f);
	
		// Inside this branch the magnitude exceeds 3, so the clamped f passed along with the sound
		// is 1.
		if (collision.relativeVelocity.magnitude > 3)
		{		
			if (Mathf.Abs(gameObject.GetComponent<Rigidbody2D>().velocity.y) > 0.5f && !soundPlayed 
			    && Time.time - GameState.Instance.lastUICoinSoundTime > 0.05f)
			{
				GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "diamond-03") as AudioClip,
				                                             transform.position,
				                                             1f,
				                                             f);
				GameState.Instance.lastUICoinSoundTime = Time.time;
				soundPlayed = true;
			}
		}
	}
}
