/*
 * Scrolls two cloud layers sideways without end. Awake adds a child copy of each cloud. Each
 * frame, Update wraps each layer's position into [0, spriteWidth) and puts the copy one width to
 * its left, so together they fill the span. The second layer moves twice as fast. Both layers use
 * cloud1's width.
 */
using UnityEngine;

public class CloudsScript : MonoBehaviour {
	public GameObject cloud1;
	GameObject cloud1copy;

	public GameObject cloud2;
	GameObject cloud2copy;

	float spriteWidth;

	public float speed = 10;

	float pos1;
	float pos2;

	void Awake () 
	{
		spriteWidth = cloud1.GetComponent<SpriteRenderer>().sprite.bounds.size.x;

		cloud1copy = Instantiate(cloud1) as GameObject;
		cloud1copy.transform.parent = gameObject.transform;

		cloud2copy = Instantiate(cloud2) as GameObject;
		cloud2copy.transform.parent = gameObject.transform;


	}

	void Start () {
	
	}
	
	void Update () {

		if (GameState.Instance.windSpeed != 0)
		{
			speed = Mathf.Lerp(speed, GameState.Instance.windSpeed * 0.1f, Time.deltaTime*0.5f);
		}
		else
		{
			// With no wind, speed is set to a fixed slow leftward drift instead of easing.
			speed = -0.1f;
		}

		pos1 += Time.deltaTime * speed;
		pos2 += Time.deltaTime * speed * 2f;

		// Floor keeps the remainder in [0, width) for negative positions as well: with width 4 and
		// pos -1, offset is -1 and remainder is 3.
		float offset = Mathf.Floor(pos1 / spriteWidth);
		float remainder = pos1 - (offset * spriteWidth);

		cloud1.transform.position = new Vector2 (remainder, cloud1.transform.position.y);
		cloud1copy.transform.position = new Vector2 (remainder - spriteWidth, cloud1.transform.position.y);

		
		offset = Mathf.Floor(pos2 / spriteWidth);
		remainder = pos2 - (offset * spriteWidth);
		
		cloud2.transform.position = new Vector2 (remainder, cloud2.transform.position.y);
		cloud2copy.transform.position = new Vector2 (remainder - spriteWidth, cloud2.transform.position.y);
	

	}
}
