/*
 * A component with no behaviour; Start and Update are empty.
 */
using UnityEngine;

public class FloorScript : MonoBehaviour {

	

	void Start () {
	
	}
	
	void Update () {
	
	}
}
