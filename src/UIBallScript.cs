using UnityEngine;

public class UIBallScript : MonoBehaviour {
    public float speed;
    public float rotationSpeed;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        transform.position = new Vector2(transform.position.x, transform.position.y - Time.deltaTime * speed);
        transform.Rotate(Vector3.forward * Time.deltaTime * rotationSpeed);

        // Turns itself off once over 1.1 screen heights below its parent's origin.
        if(transform.localPosition.y < -Screen.height * 1.1f) {
            gameObject.SetActive(false);
        }
    }
}
