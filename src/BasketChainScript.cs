using UnityEngine;

public class BasketChainScript : MonoBehaviour {

	public string hitSfx;

	static float soundGap = 0.1f; // min time between ball sounds
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter2D(Collision2D collision) {

		if (collision.gameObject.CompareTag ("Ball")) {

			if(Time.time-GameState.Instance.lastChainSoundTime>soundGap) {
				
				float volume = 0.2f + 0.8f*(Mathf.Clamp(collision.relativeVelocity.magnitude, 2, 4)-2)/2;
				GameState.Instance.PlayClipAtPoint((Resources.Load(GameState.sfxPath + hitSfx)) as AudioClip, transform.position, 1.0f, volume);
				GameState.Instance.lastChainSoundTime = Time.time;
			}
		}
	}
}
