using UnityEngine;

public class ParticleScript : MonoBehaviour {
	float maxLife = 0.3f;
	public float life;
	SpriteRenderer sr;

	// Use this for initialization
	void Start () {
		life = 0;
	
		sr = gameObject.GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		life += Time.deltaTime;

		sr.color = Color.Lerp(Color.white,new Color(1,1,1,0), life / maxLife);

		if (life > maxLife)
		{
			Object.Destroy(this.gameObject);
		}

	}
}
