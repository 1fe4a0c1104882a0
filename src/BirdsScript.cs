/*
 * Keeps a pool of ten inactive bird objects made at Start. After a random 2 to 10 s wait it
 * launches a group of 1 to 4 birds from the left edge. The group is skipped if too few birds are
 * free, and the wait restarts either way.
 */
using UnityEngine;

public class BirdsScript : MonoBehaviour {

	private GameObject[] birds;
	public GameObject birdsContainer;
	int maxBirdsCount = 10;
	int birdsAvailable;
	float localTimer;
	float nextGroupTime;

	void Awake () {
		
	}

	// Use this for initialization
	void Start () {

		birds = new GameObject[maxBirdsCount];
		for (int i = 0; i < maxBirdsCount; i++) {

			birds [i] = Instantiate(Resources.Load(GameState.prefabsPath + "bird"), Vector2.zero, Quaternion.identity) as GameObject;
			birds[i].SetActive(false);
			birds [i].transform.parent = birdsContainer.transform;
		}

		CountAvailableBirds ();
		nextGroupTime = 0;
	}

	// Update is called once per frame
	void Update () {

		CountAvailableBirds ();

		localTimer += Time.deltaTime;
		if (localTimer > nextGroupTime) {

			// Integer Random.Range excludes 5, so a group has 1 to 4 birds.
			int count = Random.Range(1,5);

			if(birdsAvailable >= count) {
			
				// Height is within half of the camera's half-height around the center.
				float posY = Random.Range(-Camera.main.orthographicSize, Camera.main.orthographicSize)*0.5f;
				Vector3 movementDir = new Vector3(1,Random.Range(0.01f,0.3f),0);
				float speed = Random.Range(1f, 2f);

				Vector2 localPosition = new Vector2(-GameState.canvasWidth, posY);
				bool first = true;
				for(int i=0;i<count;i++) {

					float flapSpeed = Random.Range(0.2f,0.4f);
					GameObject go = getNextAvailable();
					if(go!=null) {
						
						go.transform.position = localPosition;
						go.GetComponent<BirdScript>().flapSpeed = flapSpeed;
						go.GetComponent<BirdScript>().speed = speed;
						go.GetComponent<BirdScript>().direction = movementDir;
						// The leader is always type 0, and each follower is type 1 with 20%
						// chance; all share speed and direction, so the formation holds.
						go.GetComponent<BirdScript>().type = first ? 0 : Random.value>0.8f ? 1 : 0;
						go.SetActive(true);
						// Random.Range(1,2) always gives 1, so each follower sits 0.4 further
						// left, and -0.4, 0 or 0.4 higher or lower.
						localPosition += new Vector2(-Random.Range(1,2),Random.Range(-1,2))*0.4f;
						first = false;
					}
				}
			}

			nextGroupTime = Random.Range(2f,10f);
			localTimer = 0;
		}
	}

	void CountAvailableBirds() {

		int ret = 0;

		for (int i = 0; i < maxBirdsCount; i++) {

			if (!birds [i].activeSelf) {

				ret++;
			}
		}

		birdsAvailable = ret;
	}

	GameObject getNextAvailable() {

		for (int i = 0; i < maxBirdsCount; i++) {

			if (!birds [i].activeSelf) {

				return birds[i];
			}
		}

		return null;
	}
}
