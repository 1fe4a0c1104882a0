using UnityEngine;

public class UICameraScript : MonoBehaviour {
    float unitsPerPixel;
    float mainCameraScale;

    float textureSize = 32f;

    // Use this for initialization
    void Start() {
        mainCameraScale = Screen.height / 227f;

        unitsPerPixel = 1f / textureSize;

        // Screen height cancels out: size is always 227/64 ≈ 3.55, so 227 texels fill the view
        // vertically.
        Camera.main.orthographicSize = Screen.height / 2f * unitsPerPixel / mainCameraScale;
    }

    // Update is called once per frame
    void Update() {
    }
}
