/*
 * Sways an object around z like wind. Every 0.5–2 s a gust pushes the target 0.5–3 degrees further
 * negative, clamped to [-10, 0]. Once the rotation is within 1 degree of the target, the target
 * returns to the resting angle read in Awake.
 */
using UnityEngine;

public class PalmScript : MonoBehaviour {

	float palmRotation;
	float palmRotationTarget;
	float startTime;
	float nextBlowTime;
	bool calm;

	void Awake()
	{

		palmRotation = transform.localRotation.eulerAngles.z;
		palmRotationTarget = palmRotation;
		startTime = Time.time;
		nextBlowTime = Time.time;

		calm  = true;
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (Time.time>nextBlowTime)
		{
			palmRotationTarget = Mathf.Clamp (palmRotationTarget+Random.Range (-3,-0.5f),-10,0);
			nextBlowTime = Time.time + Random.Range (0.5f,2);
			startTime = Time.time;
			calm = false;
		}

		if (Mathf.Abs(Mathf.DeltaAngle(transform.localRotation.eulerAngles.z, palmRotationTarget))<1)
		{
			palmRotationTarget = palmRotation + Random.Range (-3f,0f);
			startTime = Time.time;

			calm  = true;
			palmRotationTarget = palmRotation;
		}
		else
		{
			// The blend factor comes from GameState.QuadEaseIn on the time since the last change,
			// over 10.5 s when calm and 5.5 s in a gust, so returning to rest is slower.
			transform.localRotation =  Quaternion.Euler(0,0,Mathf.LerpAngle(transform.localRotation.eulerAngles.z, palmRotationTarget, GameState.QuadEaseIn((Time.time - startTime), 0, 1, calm ? 10.5f : 5.5f)));
		}
	}
}
