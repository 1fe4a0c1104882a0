using UnityEngine;

public class ShopBallScript : MonoBehaviour {
	
	public UnityEngine.UI.Image LockImage;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
