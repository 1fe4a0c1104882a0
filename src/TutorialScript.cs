/*
 * Slides the object in from x = -5 to 0 over 0.25 seconds when enabled; after Hide it slides on to
 * x = 5, then turns itself off, hides the game-over panel and shows the pause button.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour {
    private float life;
    private int direction;
    private float speed;

	// Use this for initialization
	void Start () {
	
	}

    void OnEnable() {
        life = 0f;
        direction = 1;
        speed = 0.25f;
        transform.position = new Vector2(-5f, 0f);
    }
	
	// Update is called once per frame
	void Update () {
        life += Time.deltaTime;

        float t = life / speed;

        // Mathf.Lerp clamps t, so the object rests at 0 until Hide; at life 0.125, t is 0.5 and x
        // is -2.5.
        float x = direction == 1 ? Mathf.Lerp(-5f, 0f, t) : Mathf.Lerp(0f, 5f, t);
        transform.position = new Vector2(x, transform.position.y);

        if(direction == -1 && life > speed) {
            gameObject.SetActive(false);

            GameState.Instance.GameOverPanel.SetActive(false);
            GameState.Instance.pauseButton.SetActive(true);
        }
	}

    public void Hide() {
        direction = -1;
        life = 0;
    }
}
