/*
 * Each frame, writes GameState's current ball count over its undecided ball count into the
 * attached Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugScript : MonoBehaviour {

	

	void Start () {
	
	}
	
	void Update () {

		GetComponent<Text>().text = "ball: " + GameState.Instance.currentBallCount + "/" + GameState.Instance.undecidedBallCount;

	}
}
