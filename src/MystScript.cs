/*
 * Scrolls a sprite and its runtime copy left at 0.3 units per second, placing the copy one sprite
 * width behind so the pair tiles seamlessly.
 */
using UnityEngine;

public class MystScript : MonoBehaviour {
	public GameObject myst1;
	GameObject myst1copy;
	
	float spriteWidth;
	float pos1;
	float speed =-0.3f;
	
	
	// Use this for initialization
	void Start () 
	{
		spriteWidth = myst1.GetComponent<SpriteRenderer>().sprite.bounds.size.x;

		myst1copy = Instantiate (myst1) as GameObject;

		myst1copy.transform.parent = gameObject.transform;
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		pos1 += Time.deltaTime * speed;
		
		// Wraps the position into [0, width): with width 10 and pos1 -3, the floor gives -1, so
		// the sprite sits at 7 and the copy at -3.
		float pos1Modulus = Mathf.Floor((pos1)/spriteWidth);
		float wrapperPos1 = pos1 - pos1Modulus * spriteWidth;
		
		myst1.transform.position = new Vector2 (wrapperPos1, myst1.transform.position.y);
		myst1copy.transform.position = new Vector2 (wrapperPos1 - spriteWidth, myst1.transform.position.y);
	}
}
