/*
 * Marks an undecided ball as legit when it enters this trigger while its world y is above the
 * basket's reference point. PointTriggerScript needs that flag before it counts a score, so a ball
 * coming up from below never scores.
 */
using UnityEngine;

public class PointTriggerTopScript : MonoBehaviour {
	
	
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter2D (Collider2D other) {
		if (other.gameObject.CompareTag ("Ball")) {
			if (!other.gameObject.GetComponent<BallScript>().decided) {
				Vector2 ballPos = other.gameObject.transform.position;
				Vector2 basketPos = GameState.Instance.player.basket.GetComponent<BasketScript>().basketPos.position;
				if(ballPos.y > basketPos.y) {
					other.gameObject.GetComponent<BallScript>().legit = true;
		        }
			}
	   }
	}
}
