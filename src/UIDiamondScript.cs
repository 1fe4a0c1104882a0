/*
 * Moves a UI object straight down at speed units per second while spinning it at rotationSpeed
 * degrees per second. It deactivates the object once its local y drops below -1.1 screen heights,
 * optionally playing the shared rate-limited diamond sound.
 */
using UnityEngine;

public class UIDiamondScript : MonoBehaviour
{
	public float speed;
	public float rotationSpeed;
	/// <summary>
	/// WinPrizeScript sets this to false for its confetti pieces.
	/// </summary>
	public bool playSound;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.position = new Vector2(transform.position.x, transform.position.y - Time.deltaTime * speed);
		transform.Rotate(Vector3.forward * Time.deltaTime * rotationSpeed);
		
		if (transform.localPosition.y < -Screen.height*1.1f)
		{
			if (playSound && Time.time - GameState.Instance.lastUICoinSoundTime > 0.05f)
			{
				GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "diamond-03") as AudioClip,
				                                   transform.position,
				                                   1f,
				                                   1f);
				GameState.Instance.lastUICoinSoundTime = Time.time;
			}
			gameObject.SetActive(false);
		}
	}
}
