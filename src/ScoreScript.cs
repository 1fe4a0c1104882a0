/*
 * Animates a floating score label. After a 0.4 s delay it rises 5 units over 0.6 s while fading
 * out, then deactivates itself; Init resets it so the same object can be shown again.
 */
using UnityEngine;

public class ScoreScript : MonoBehaviour {

	private float life;
	public Vector2 startingPos;
	private Vector2 target;
	private float speed = 0.6F;
	private static float startDelay = 0.4f;
	private bool started;

	private Color fontColor;
	private Color outlineColor;

	// Use this for initialization
	void Start () {
		life = -ScoreScript.startDelay;
		started = false;
		target = Vector2.zero;
	}
	
	/// <summary>
	/// Scores above 1 get gold text and outline. A score of 1 or below gets white text with a black
	/// outline. Resetting life and started makes the next LateUpdate capture fresh colours and
	/// position.
	/// </summary>
	public void Init (int _score) {
		life = -ScoreScript.startDelay;
		started = false;
		target = Vector2.zero;
		if (_score > 1) {
			GetComponent<UnityEngine.UI.Text>().color = GameState.cleanGoldLightColor;
			foreach(UnityEngine.UI.Outline o in GetComponents<UnityEngine.UI.Outline>()) {
				o.effectColor = GameState.cleanGoldDarkColor;
			}
		} else if (_score == 1){
			GetComponent<UnityEngine.UI.Text>().color = Color.white;
			foreach(UnityEngine.UI.Outline o in GetComponents<UnityEngine.UI.Outline>()) {
				o.effectColor = GameState.blackFontColor;
			}
		} else {
			GetComponent<UnityEngine.UI.Text>().color = Color.white;
			foreach(UnityEngine.UI.Outline o in GetComponents<UnityEngine.UI.Outline>()) {
				o.effectColor = GameState.blackFontColor;
			}
		}
	}
	void LateUpdate () {
		life += Time.deltaTime;
		// On the first frame after a reset, the current colours and position are captured as the
		// animation's start. Init's colours must therefore be set before that frame.
		if(!started) {
			fontColor = GetComponent<UnityEngine.UI.Text>().color;
			outlineColor = GetComponent<UnityEngine.UI.Outline>().effectColor;
			startingPos = transform.position;
			target = startingPos + new Vector2(0, 5);
			started = true;
		}
		if(life > 0) {
			// Position moves linearly while alpha follows the cubic ease. For example, at life 0.3
			// the label is halfway up (0.3/0.6).
			float ratio = GameState.CubicEaseIn(life/speed, 0, 1, speed);
			transform.position = Vector2.Lerp (startingPos, target, life/speed);
			GetComponent<UnityEngine.UI.Text>().color = new Color(fontColor.r, fontColor.g, fontColor.b, 1-ratio);
			foreach(UnityEngine.UI.Outline o in GetComponents<UnityEngine.UI.Outline>()) {
				o.effectColor = Color.Lerp (outlineColor, GetComponent<UnityEngine.UI.Text>().color, ratio);
			}
		} else {
			transform.position = startingPos;
		}
		// Deactivates 0.6 s after the delay ends, which is 1.0 s after a reset.
		if (life > speed) {
			gameObject.SetActive(false);
		}
	}
}
