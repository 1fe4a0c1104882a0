using UnityEngine;

public class BgCameraScript : MonoBehaviour {

	float unitsPerPixel;
	float textureSize = 10;
	float mainCameraScale;

	public Material mat;

	// Use this for initialization
	void Awake () {

		float requestedHeight = 227;

		mainCameraScale = Screen.height/requestedHeight;
		
		unitsPerPixel = 1 / textureSize;
		Camera.main.orthographicSize = Screen.height / 2f * unitsPerPixel / mainCameraScale;
	}
		
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination) {
		
		Graphics.Blit(source,destination,mat);
	}
}
