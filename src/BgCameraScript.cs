using UnityEngine;

public class BgCameraScript : MonoBehaviour {

	float unitsPerPixel;
	float textureSize = 10;
	float mainCameraScale;

	public Material mat;

	// Use this for initialization
	void Awake () {

		float ss = Screen.height;

		float requestedHeight = 227;

		float scale = ss/requestedHeight;

		mainCameraScale = scale;
		
		unitsPerPixel = 1 / textureSize;
		float w = mainCameraScale;
		Camera.main.orthographicSize = Screen.height / 2f * unitsPerPixel / w;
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
