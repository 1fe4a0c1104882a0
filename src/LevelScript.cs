using UnityEngine;

public class LevelScript : MonoBehaviour {
	public Transform basketPos;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init()
	{
		StartCoroutine (GameState.Instance.MoveBasket(new Vector2 (basketPos.position.x, basketPos.position.y)));
	}
}
