/*
 * Blinks a UI Text by the sign of sin(life * 10), then deactivates its GameObject once life passes
 * 0.8 while the text is hidden; OnEnable restarts the cycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class CleanShotTextScript : MonoBehaviour {

	public float life;
	Text text;
	float maxLife = 0.8f;
	
	void Awake () {
		life = 0;
		text = GetComponent<Text>();
		text.enabled = true;
	}

	void OnEnable()
	{
		life = 0;
		text.enabled = true;
	}

	void Update ()
	{
		life += Time.deltaTime;

		if (Mathf.Sin(life * 10f) > 0f)
		{
			if (text.enabled == false)
			{
				text.enabled = true;
			}
		}
		else
		{
			if (text.enabled == true)
			{
				text.enabled = false;
			}
			// Hidden phases add deltaTime twice per frame, so they pass faster than visible ones.
			life += Time.deltaTime;
		}

		if (life > maxLife)
		{
			if (text.enabled == false)
			{
				gameObject.SetActive(false);
			}
		}

	}
}
