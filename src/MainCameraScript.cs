/*
 * Sets the orthographic camera size in Awake, then each LateUpdate moves and zooms the camera,
 * eases Time.timeScale and adds a shake offset. In the three game states, following the ball pans
 * toward the midpoint of the ball and basket and zooms in; otherwise the view returns to the
 * origin at the base size. OnRenderImage chooses a post effect from the current ball's shop item.
 */
using UnityEngine;

public class MainCameraScript : MonoBehaviour {

	private float textureSize = 10f;
	
	private float unitsPerPixel;
	
	private float mainCameraScale;

	private Vector3 shakeOffset = Vector3.zero;

	bool isShaking;

	float shakeTimer;
	float shakeDuration;

	Vector2 m_shakeStartDir;
	float m_shakeFrequency;
	float m_shakeBounds;

	public float orthoSize;


	public Material OldFilmMaterial;
	public Material TintMaterial;
	public Material PosterizeMaterial;


	void Awake()
	{
		mainCameraScale = Screen.height/227f;

		unitsPerPixel = 1f / textureSize;


		// Screen height cancels out: size = (H/2 · 0.1) / (H/227) = 11.35 units for any screen,
		// e.g. H = 1080 gives 54 / 4.758 ≈ 11.35.
		float size = (float)Screen.height / 2 * unitsPerPixel / mainCameraScale;
		
		Camera.main.orthographicSize = size;
		// Kept as the base size; the follow zoom aims at orthoSize/2.2, about 5.16.
		orthoSize = Camera.main.orthographicSize;
	}

	void Start ()
	{
	
	}

		
	void LateUpdate()
	{
		if (isShaking)
		{
			// Uses scaled deltaTime, so the shake also slows when time is slowed.
			shakeTimer += UnityEngine.Time.deltaTime;

			if (shakeTimer > shakeDuration)
			{
				isShaking = false;
				shakeOffset = Vector3.zero;
			}
			else
			{
				// t is a value from 0 - 1 based on how far we are into the shake.
				float t = shakeTimer / shakeDuration;
				// Over the shake the frequency climbs from f to 4f while the amplitude falls
				// linearly from the bounds to 0; y swings at twice the x rate.
				float frequency = Mathf.Lerp(m_shakeFrequency, 4.0f * m_shakeFrequency, t);
				Vector2 offset = new Vector2(Mathf.Lerp(m_shakeBounds, 0.0f, t) * Mathf.Sin(shakeTimer * frequency), Mathf.Lerp(m_shakeBounds, 0.0f, t) * Mathf.Sin(shakeTimer * frequency * 2f));
				// The start direction (0.2, -1) set in Shake keeps the horizontal motion at a
				// fifth of the vertical.
				shakeOffset = new Vector3(offset.x * m_shakeStartDir.x, offset.y * m_shakeStartDir.y, 0.0f);
			}
		}
		if ((GameState.currentGameState==gameState.TimeTrialGame)||(GameState.currentGameState==gameState.ChallengeGame)||(GameState.currentGameState==gameState.PracticeGame))
		{
			if (GameState.Instance.followBall)
			{
				Vector2 point1 = GameState.Instance.player.lastBallObject.transform.position;
				Vector2 point2 = GameState.Instance.player.basket.transform.position;
				Vector2 middlePoint = Vector2.Lerp (point1, point2, 0.5f);

				Vector3 wantedPosition = new Vector3(middlePoint.x, middlePoint.y, transform.position.z);
				// Frame-rate-based smoothing: at 60 fps each frame closes about 3% of the gap.
				transform.position = Vector3.Lerp (transform.position, wantedPosition, Time.deltaTime * 2);

				Camera.main.orthographicSize = Mathf.Lerp (Camera.main.orthographicSize, orthoSize/2.2f, Time.deltaTime * 1.2f);
			}
			else
			{
				transform.position = Vector3.Lerp (transform.position, Vector3.zero, Time.deltaTime * 10);
				Camera.main.orthographicSize = Mathf.Lerp (Camera.main.orthographicSize, orthoSize, Time.deltaTime * 10);
			}
		}
		else
		{
			transform.position = Vector3.zero;
			
			Camera.main.orthographicSize = orthoSize;
		}
		if (!GameState.Instance.pauseOn)
		{

			// While following with undecided balls, time eases toward 0.65 for slow motion.
			if ((GameState.Instance.followBall)&&(GameState.Instance.undecidedBallCount>0))
			{
				Time.timeScale = Mathf.Lerp (Time.timeScale, 0.65f, Time.deltaTime*2);
			}
			else
			{
				// Inside this branch pauseOn is false, so the target is always currentTimeScale.
				Time.timeScale = Mathf.Lerp (Time.timeScale, GameState.Instance.pauseOn ? 0 : GameState.Instance.currentTimeScale, Time.deltaTime * (GameState.Instance.followBall ? 5 : 25));
			}
		}
		else
		{
			Time.timeScale =0;
		}

		// The shake is added after smoothing, and z is forced to -100 every frame.
		transform.position = new Vector3(transform.position.x + shakeOffset.x, transform.position.y + shakeOffset.y, -100);
	}
	
	void Update () 
	{
	
	}

	/// <summary>
	/// Calling again restarts the shake from full amplitude.
	/// </summary>
	public void Shake(float _frequency, float _bounds, float _duration)
	{
		isShaking = true;
		shakeTimer = 0;

		shakeDuration = _duration;
		m_shakeBounds = _bounds;
		m_shakeFrequency = _frequency;
		m_shakeStartDir = new Vector2 (0.2f,-1f);
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		Vector3 tint = GameState.Instance.getShopItemById(GameState.currentBallId).tint;

		// A tint of (1,1,1) means untinted; any other tint takes precedence over ball ids 44 and
		// 45.
		if (tint!=new Vector3(1,1,1))
		{
			TintMaterial.SetColor ("_TintColor", new Color(tint.x,tint.y,tint.z,1));
			Graphics.Blit(source, destination, TintMaterial);
		}
		else if (GameState.currentBallId==44)
		{
			Graphics.Blit(source, destination, OldFilmMaterial);
		}
		else if (GameState.currentBallId==45)
		{
			Graphics.Blit(source, destination, PosterizeMaterial);
		}
		else
		{
			Graphics.Blit(source, destination);
		}
	}
}
