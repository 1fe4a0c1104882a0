using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class AlbumScript : MonoBehaviour
{
	public GameObject FlashPanel;
	public GameObject Buttons;
	public GameObject NewText;
	public GameObject envHolder;
	public GameObject ballsHolder;
	public GameObject continueButton;
	public GameObject lockedButton;
	public Text lockedButtonText;
	public GameObject envNameText;
	public GameObject envCountText;
	public Image[] ballImages;
	public Image[] lockImages;
	private bool touchDown;
	private float velocity;
	private float offsetX;
	private Vector3 touchStart;
	private GameObject[] envs;
	private int[] envIds;
	private bool envsInited = false;
	public int selectedEnv;
	private int selectedIndex;
	private static float previewWidth = 85f;
	private static float padding = 500f;
	private float screenScale;
	private int newEnvId = 0;
	private void Awake ()
	{
		// Compensate for 16:9 resolution scaling
		screenScale = Screen.height / 1136f;
	}
    private void Start()
    {
        envs = new GameObject[GameState.envItems.Count];
        envIds = new int[GameState.envItems.Count];

        int i = 0;
        foreach (var val in GameState.envItems)
        {
            envIds[i] = val.Value.id;

            envs[i] = Instantiate(Resources.Load(GameState.prefabsPath + "AlbumImage"), Vector2.zero, Quaternion.identity) as GameObject;
            envs[i].SetActive(true);
			envs[i].transform.SetParent (envHolder.transform, false);
			envs[i].GetComponent <RectTransform> ().localPosition = new Vector2(i * padding, 0f);

			// Calculate preview texture height depending on texture aspect ratio
			Sprite sprite = Resources.Load <Sprite> (GameState.spritesPath + "env" + envIds[i].ToString("D2") + "-preview");
			envs[i].GetComponent<RectTransform>().sizeDelta = new Vector2(previewWidth, previewWidth * (sprite.bounds.size.y / sprite.bounds.size.x));
			envs[i].GetComponent<Image>().sprite = sprite;
			i++;
        }

        envsInited = true;

        envCountText.SetActive(true);
		envCountText.GetComponent<Text> ().text = GameState.Instance.envItemsUnlocked.ToString () + "/" + envs.Length.ToString();

        Init();

        UpdateCharacters();
	}
	private void OnEnable ()
	{
		Init ();

		if (envsInited) {
			UpdateCharacters ();
		}
	}
	private void Init ()
	{
		FlashPanel.SetActive (false);
		Buttons.SetActive (true);
		NewText.SetActive (false);
		newEnvId = 0;
		selectedIndex = 0;

		selectedEnv = GameState.currentEnv;
		touchDown = false;
		velocity = 0f;
		offsetX = 0f;
		if (envsInited) {
			
			// Look if player unlocked new env while playing
			// In case this is true, user is presented with a flashy new env unlocked screen
			if (GameState.Instance.newEnvUnlocked) {
				selectedEnv = GameState.Instance.newEnvId;
				newEnvId = GameState.Instance.newEnvId;
				GameState.Instance.newEnvUnlocked = false;
				StartCoroutine (NewEnvironmentUnlocked ());
			}

			for (int i = 0; i < envIds.Length; i++) {
				if (envIds [i] == selectedEnv) {
					offsetX = -i * padding;
					selectedIndex = i;
					break;
				}
			}

			int a = 0;
			foreach (var val in GameState.envItems) {
				envIds[a] = val.Value.id;
				envs[a].GetComponent<Image>().material = val.Value.unlocked ? GameState.Instance.normalSprite : GameState.Instance.grayscaleSprite;
				a++;
			}

            GameState.Instance.CountUnlockedEnvItems();
        }
		touchStart = Vector3.zero;
		continueButton.SetActive (true);
		lockedButton.SetActive (false);
		lockedButtonText.text = string.Empty;
		envNameText.SetActive (true);
		envNameText.GetComponent<Text> ().text = string.Empty;
		GameState.previousEnvId = -1;

		GameState.Instance.CountUnlockedShopItems();
		GameState.Instance.UnlockEnvironments();
	}
	private IEnumerator NewEnvironmentUnlocked ()
	{
		Buttons.SetActive (false);

		FlashPanel.SetActive (true);
		NewText.SetActive (true);

		GameState.Instance.PlayClipAtPoint ((Resources.Load (GameState.sfxPath + "crowd-0" + (Random.Range (1, 8)).ToString ()) as AudioClip), transform.position, 1f, 1f);
		GameState.Instance.PlayClipAtPoint ((Resources.Load (GameState.sfxPath + "clap-0" + (Random.Range (1, 6)).ToString ()) as AudioClip), transform.position, 1f, 1f);

		float startTime = Time.time;
		float flashTime = 0.3f;

		while (Time.time - startTime <= flashTime) {
			float alpha = 1f - GameState.QuadEaseIn (Time.time - startTime, 0f, 1f, flashTime);
			FlashPanel.GetComponent<Image> ().color = new Color (1f, 1f, 1f, alpha);
			yield return null;
		}
		FlashPanel.SetActive (false);

		Buttons.SetActive (true);
	}
    private void Update()
    {
		// No touch if over GUI elements

		bool otherTouch = false;

		#if !UNITY_EDITOR
		if (Input.touchCount > 0)
		{
		if (Input.GetTouch(0).phase == TouchPhase.Began)
		{
		if (GameState.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
		{
		otherTouch = true;
		}
		}
		}
		#endif

		if (Input.GetMouseButtonDown (0) && !otherTouch && !GameState.IsPointerOverGameObject (-1)) {
			touchDown = true;
			touchStart = Input.mousePosition;
		}
		
		if (Input.GetMouseButton (0) && touchDown) {
			Vector3 delta = (touchStart - Input.mousePosition);
			offsetX -= delta.x / screenScale;
			offsetX = Mathf.Clamp (offsetX, -(envs.Length - 1) * padding, 0f);
			touchStart = Input.mousePosition;
			UpdateCharacters ();
		}
		
		if (Input.GetMouseButtonUp (0) && touchDown) {
			Vector3 delta = (touchStart - Input.mousePosition);
			velocity = delta.x / screenScale;
			touchDown = false;
		}

        if (!touchDown) {
			velocity = Mathf.Lerp (velocity, 0f, Time.deltaTime * 3f);
			if (Mathf.Abs (velocity) < 5f) {
				velocity = 0f;
			}
			offsetX -= velocity;
			offsetX = Mathf.Clamp (offsetX, -(envs.Length - 1) * padding, 0f);
			UpdateCharacters ();
			// Center view to selection
			if (velocity == 0f) {
				float offset = -selectedIndex * padding;
				offsetX = Mathf.Lerp (offsetX, offset, Time.deltaTime * 10f);
			}
		}

		envCountText.GetComponent<Text>().text = GameState.Instance.envItemsUnlocked.ToString () + "/" + envs.Length.ToString();
	}
	
	public void LockedButtonPressed ()
	{
		for (int i = 0; i < 5; i++) {
			if (!GameState.Instance.getShopItemById(GameState.envItems[envIds[selectedIndex]].ballsNeededIds[i]).unlocked) {
				StartCoroutine (ShakeBall (ballImages[i].gameObject, i));
			}
		}
	}
	private IEnumerator ShakeBall (GameObject _ball, int _index)
	{
		Vector2 startPos = new Vector2 (-240f + 120 * _index, _ball.transform.localPosition.y);
		float timeStarted = Time.time;
		float duration = 0.3f;
		while (Time.time - timeStarted <= duration) {
			float t = 1.0f - (Time.time - timeStarted) / duration;
			_ball.transform.localPosition = new Vector2(startPos.x + Mathf.Sin (Time.time * 70f) * 20f * t, startPos.y);
			yield return null;
		}
		_ball.transform.localPosition = startPos;
	}
	public void UpdateCharacters ()
	{
		for (int i = 0; i < envs.Length; i++) {
			envs[i].GetComponent <RectTransform> ().localPosition = new Vector3 (i * padding + offsetX, 0f, 0f);
			if (Mathf.Abs (envs[i].GetComponent <RectTransform> ().localPosition.x) < (padding / 2f)) {
				selectedEnv = envIds[i];
				selectedIndex = i;
                
                if (GameState.previousEnvId != selectedEnv) {
					NewText.SetActive (newEnvId == selectedEnv);
					envNameText.GetComponent<Text> ().text = GameState.envItems[selectedEnv].unlocked ? GameState.envItems[envIds[i]].description : string.Empty;
					envNameText.GetComponent<Text> ().color = GameState.envItems[selectedEnv].unlocked ? Color.white : new Color (1f, 1f, 1f, 0.5f);
					envs[i].GetComponent<Image>().material = GameState.envItems[selectedEnv].unlocked ? GameState.Instance.normalSprite : GameState.Instance.grayscaleSprite;

                    if (GameState.envItems[selectedEnv].unlocked)
                    {
                        continueButton.SetActive(true);
                        lockedButton.SetActive(false);

                        ballsHolder.SetActive(false);
                    }

                    if (!GameState.envItems[selectedEnv].unlocked)
                    {
                        continueButton.SetActive(false);
                        lockedButton.SetActive(true);

                        int _ballsCount = 0;

                        for (int a = 0; a < 5; a++)
                        {
                            if (GameState.Instance.getShopItemById(GameState.envItems[envIds[i]].ballsNeededIds[a]).unlocked)
                            {
                                _ballsCount++;
                            }
                        }

                        lockedButtonText.text = _ballsCount.ToString() + "/5";
                        ballsHolder.SetActive(true);

                        float width = 80f;

						Color unavailableColor = new Color(1f, 1f, 1f, 0.5f);

                        for (int a = 0; a < 5; a++)
                        {
                            ballImages[a].sprite = Resources.Load<Sprite>(GameState.spritesPath + "ball" + GameState.envItems[envIds[i]].ballsNeededIds[a].ToString("D2"));
                            ballImages[a].GetComponent<RectTransform>().sizeDelta = new Vector2(width * (ballImages[a].sprite.bounds.size.x / ballImages[a].sprite.bounds.size.y), width);

                            ballImages[a].material = (GameState.Instance.getShopItemById(GameState.envItems[envIds[i]].ballsNeededIds[a]).unlocked) ?
                                GameState.Instance.normalSprite : GameState.Instance.grayscaleSprite;
                            lockImages[a].enabled = (!GameState.Instance.getShopItemById(GameState.envItems[envIds[i]].ballsNeededIds[a]).unlocked);

							ballImages[a].color = (GameState.Instance.getShopItemById(GameState.envItems[envIds[i]].ballsNeededIds[a]).unlocked) ?
								Color.white : unavailableColor;
                        }
                    }

                    GameState.previousEnvId = selectedEnv;
                }
			} else {
			}
		}
	}
}
