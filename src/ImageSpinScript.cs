using UnityEngine;

public class ImageSpinScript : MonoBehaviour {
	
	
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		transform.localRotation = Quaternion.Euler (new Vector3 (0f, 0f, (Time.time * 60 * 3)));
	}
}
