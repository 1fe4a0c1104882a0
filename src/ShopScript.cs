using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class ShopScript : MonoBehaviour {
	public GameObject ballHolder;
	public GameObject continueButton;
	public GameObject shareButton;
	public GameObject buyButton;
	public GameObject buyButtonText;
	public GameObject lockedButton;
	public GameObject ballNameText;
	public GameObject ballInfoText;
    public GameObject ballCountText;
    public GameObject overviewButtonImage;
    public GameObject infoBallNameText;
	public GameObject infoButton;
	public GameObject infoBuyButtonText;
	public GameObject infoPanel;
	public GameObject infoBallImage;
	public GameObject infoBallText1;
	public GameObject infoBallText2;
    public GameObject infoUIBallsHolder;
    public GameObject shopUIBallsHolder;
    public GameObject PurchaseFlashPanel;

	public static int uiballsCount = 40;
	private bool infoDiamondsInited = false;

	private float lastBallTime;
	private Vector2 screenSize;

	public GameObject[] uiballs;

	public GameObject purchasePanel;
	public GameObject debugButton;

	static float padding = 120f;

    static float unselectedScale = 0.8f;
    static float selectedScale = 2.5f;

	float screenScale;

    bool overview;

    static float overviewPaddingHorizontal = 85f;
    static float overviewPaddingVertical = 75f;

    static int ballsPerRow = 7;
    static int rowsHalf = 5;

    bool itemInfoOn;

    bool touchDown;
    float velocity;
    float offsetX;
    Vector3 touchStart;
    float selectedPosX;

    GameObject[] shopBalls;
    int[] ballIds;
    bool ballsInited;

    public int selectedBallIndex;

    static Color fadeColor = new Color(1f, 1f, 1f, 0.5f); 

    void Awake() {
        screenScale = Screen.height / 1136f;

        shopBalls = new GameObject[GameState.shopItems.Count];
        ballIds = new int[GameState.shopItems.Count];

        // init shop balls
        int i = 0;

        foreach (KeyValuePair<int, GameState.ShopItem> item in GameState.shopItems) {
            ballIds[i] = item.Value.id;
            shopBalls[i] = Instantiate(Resources.Load(GameState.prefabsPath + "BallImage"), Vector2.zero, Quaternion.identity) as GameObject;
            shopBalls[i].SetActive(true);
            shopBalls[i].transform.SetParent(ballHolder.transform, false);
            shopBalls[i].GetComponent<RectTransform>().localPosition = new Vector2(i * padding, 0f);

            Sprite sprite = Resources.Load<Sprite>(GameState.spritesPath + "ball" + ballIds[i].ToString("D2"));
            shopBalls[i].GetComponent<RectTransform>().sizeDelta = new Vector2(100f * (sprite.bounds.size.x / sprite.bounds.size.y), 100f);
            shopBalls[i].GetComponent<Image>().sprite = sprite;

            shopBalls[i].GetComponent<Image>().material = item.Value.unlocked ? GameState.Instance.normalSprite : GameState.Instance.grayscaleSprite;
            shopBalls[i].GetComponent<Image>().color = item.Value.unlocked ? Color.white : fadeColor;
            shopBalls[i].GetComponent<ShopBallScript>().LockImage.enabled = !item.Value.unlocked;
            shopBalls[i].GetComponent<ShopBallScript>().LockImage.transform.localScale = Vector2.one;
            shopBalls[i].GetComponent<ShopBallScript>().LockImage.transform.localPosition = new Vector2(-40, 40);
            shopBalls[i].GetComponent<RectTransform>().localScale = Vector2.one;

            ++i;
        }

        ballsInited = true;

        ballCountText.SetActive(true);
        ballCountText.GetComponent<Text>().text = GameState.Instance.shopItemsUnlocked.ToString() + "/" + (shopBalls.Length - 1).ToString();

        itemInfoOn = false;
        infoDiamondsInited = false;
    }

    void Start() {
        debugButton.SetActive(false);
    }

	void OnEnable() {
        Init();

        if(ballsInited)
            UpdateBalls();
	}

	void Init () {
        PurchaseFlashPanel.SetActive(false);

        // get current equiped ball index
        int currentIndex = 0;

        for(int i = 0; i < ballIds.Length; ++i) {
            if(ballIds[i] == GameState.currentBallId)
                currentIndex = i;
        }

        // set start ball
        selectedBallIndex = GameState.randomBall ? 0 : currentIndex;

        selectedPosX = 0f;
        touchDown = false;
        velocity = 0f;
        offsetX = 0f;

        if(ballsInited) {
            offsetX = -selectedBallIndex * padding;
            shopBalls[selectedBallIndex].GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 0f);

            int i = 0;

            foreach (KeyValuePair<int, GameState.ShopItem> item in GameState.shopItems) {
                ballIds[i] = item.Value.id;

                // set lock
                shopBalls[i].GetComponent<Image>().material = item.Value.unlocked ? GameState.Instance.normalSprite : GameState.Instance.grayscaleSprite;
                shopBalls[i].GetComponent<Image>().color = item.Value.unlocked ? Color.white : fadeColor;
                shopBalls[i].GetComponent<ShopBallScript>().LockImage.enabled = !item.Value.unlocked;
                shopBalls[i].GetComponent<ShopBallScript>().LockImage.transform.localScale = Vector2.one;
                shopBalls[i].GetComponent<ShopBallScript>().LockImage.transform.localPosition = new Vector2(-40, 40);
                shopBalls[i].GetComponent<RectTransform>().localScale = Vector2.one;

                ++i;
            }

            GameState.Instance.CountUnlockedShopItems();
        }

        touchStart = Vector3.zero;
		
		PurchasePanel(false);
		infoPanel.SetActive(false);
		ballHolder.SetActive(true);
		
		continueButton.SetActive(true);
		shareButton.SetActive(true);
		buyButton.SetActive(false);
		lockedButton.SetActive(false);
		ballNameText.SetActive(true);
		ballNameText.GetComponent<Text>().text = string.Empty;
		ballInfoText.SetActive(true);
        ballInfoText.GetComponent<Text>().text = string.Empty;
        GameState.previousBallIndex = -1;

        overview = false;
        overviewButtonImage.GetComponent<Image>().sprite = Resources.Load<Sprite>(GameState.spritesPath + "button-balls");
	}

	public void PurchasePanel (bool _on) {
		purchasePanel.SetActive(_on);
    }

    public IEnumerator PurchaseFlashPanelCoroutine(bool _piggyBank) {
        PurchaseFlashPanel.SetActive(true);

        // for piggy banks
        if(_piggyBank) {
            if(!infoDiamondsInited) {
                InitInfoDiamonds();
            }

            SetDiamondHolder(shopUIBallsHolder, true);
        }

        GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "crowd-0" + Random.Range(1, 8).ToString()) as AudioClip, transform.position);
        GameState.Instance.PlayClipAtPoint(Resources.Load(GameState.sfxPath + "clap-0" + Random.Range(1, 6).ToString()) as AudioClip, transform.position);

        float startTime = Time.time;
        float flashTime = 0.3f;

        startTime = Time.time;

        while(Time.time - startTime <= flashTime) {
            float v = 1f - GameState.QuadEaseIn(Time.time - startTime, 0f, 1f, flashTime);
            PurchaseFlashPanel.GetComponent<Image>().color = new Color(1f, 1f, 1f, v);

            if(_piggyBank)
                UpdatePanelDiamonds(false);

            yield return null;
        }

        PurchaseFlashPanel.SetActive(false);
            
        if(_piggyBank) {
            startTime = Time.time;
            flashTime = 1f;

            while(Time.time - startTime <= flashTime) {
                UpdatePanelDiamonds(false);
                yield return null;
            }
        }
    }

    void UpdatePanelDiamonds(bool _scaleBall) {
        // add new falling balls
        if(Time.time - lastBallTime > 0.05f) {
            for(int i = 0; i < uiballsCount; ++i) {
                if(!uiballs[i].activeSelf) {
                    uiballs[i].GetComponent<RectTransform>().localPosition = new Vector2(Random.Range(-screenSize.x / 2.2f, screenSize.x / 2.2f), Random.Range(screenSize.y / 1.7f, screenSize.y / 1.3f));
                    uiballs[i].GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, 0f, Random.Range(-50f, 50f));
                    uiballs[i].GetComponent<UIDiamondScript>().speed = Random.Range(10f, 20f);
                    uiballs[i].GetComponent<UIDiamondScript>().rotationSpeed = Random.Range(-500f, 500f);
                    
                    float s = Random.Range(0.3f, 0.8f);
                    uiballs[i].GetComponent<UIDiamondScript>().transform.localScale = new Vector2(s, s);

                    uiballs[i].SetActive(true);
                    break;
                }
            }
            
            lastBallTime = Time.time;
        }

        // scale large ball
        if(_scaleBall) {
            float scale = Mathf.Sin(Time.time * 10f) * 0.1f;
            infoBallImage.GetComponent<RectTransform>().localScale = new Vector2(ShopScript.selectedScale + scale, ShopScript.selectedScale + scale);
        }
    }

	void Update () {
		// disable controls when purchase panel is open
		if(purchasePanel.activeSelf) return;

        if(itemInfoOn) {
            UpdatePanelDiamonds(true);
        }

		// disable controls when info panel is open
		if(infoPanel.activeSelf) return;

        if(overview) {
            if(Input.GetMouseButtonDown(0)) {
                GameState.Instance.PlayButton();
            }

            if(Input.GetMouseButtonUp(0)) {
                int rows = Mathf.CeilToInt((float)shopBalls.Length / (float)ballsPerRow);
                Vector2 m = Input.mousePosition / screenScale;
                int indexX = Mathf.FloorToInt((m.x - Screen.width / screenScale / 2f + ((float)ballsPerRow / 2f) * overviewPaddingHorizontal) / overviewPaddingHorizontal);
                int indexY = Mathf.FloorToInt((Screen.height / screenScale - m.y - Screen.height / screenScale / 2f + ((float)rowsHalf + 0.5f) * overviewPaddingVertical) / overviewPaddingVertical);

                if(indexX >= 0 && indexX < ballsPerRow && indexY >= 0 && indexY < rows) {
                    int sIndex = indexY * ballsPerRow + indexX;

                    if(sIndex >= 0 && sIndex < shopBalls.Length) {
                        selectedBallIndex = sIndex;
                        offsetX = -sIndex * padding;
                        shopBalls[sIndex].GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 0f);
                        Overview();

				        GameState.Instance.PlayButton(true);
                    }
                }
            }

            return;
        }

        bool overGui = false;
        
        #if !UNITY_EDITOR
        #if !UNITY_WEBGL
        if(Input.touchCount > 0) {
            if(Input.GetTouch(0).phase == TouchPhase.Began) {
                if(GameState.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
                    overGui = true;
                }
            }
        }
        #endif
        #endif

        if(Input.GetMouseButtonDown(0) && !overGui && !GameState.IsPointerOverGameObject()) {
            touchDown = true;
            touchStart = Input.mousePosition;
        }

        if(Input.GetMouseButton(0) && touchDown) {
            Vector3 offset = touchStart - Input.mousePosition;
            offsetX -= offset.x / screenScale;
            offsetX = Mathf.Clamp(offsetX, (-shopBalls.Length + 1) * padding, 0f);
            touchStart = Input.mousePosition;

            UpdateBalls();
        }

        if(Input.GetMouseButtonUp(0) && touchDown) {
            Vector3 offset = touchStart - Input.mousePosition;
            velocity = offset.x / screenScale;

            if(Mathf.Abs(velocity) < 7f) velocity = 0f;

            touchDown = false;
        }

        if(!touchDown) {
            velocity = Mathf.Lerp(velocity, 0f, Time.deltaTime * 3f);

            if(Mathf.Abs(velocity) < 5f) velocity = 0f;

            offsetX -= velocity;
            offsetX = Mathf.Clamp(offsetX, (-shopBalls.Length + 1) * padding, 0f);

            UpdateBalls();
        }

        // update ball count from iap
        ballCountText.GetComponent<Text>().text = GameState.Instance.shopItemsUnlocked.ToString() + "/" + (shopBalls.Length - 1).ToString();
	}
	
	public void UpdateBalls () {
		bool setNameColor = false;

        for (int i = 0; i < shopBalls.Length; ++i) {
			float scale = 1f;

			if(Mathf.Abs(i * padding + offsetX) < padding / 2f) {
                scale = Mathf.Lerp(shopBalls[i].GetComponent<RectTransform>().localScale.x, ShopScript.selectedScale, Time.deltaTime * 20f);
                shopBalls[i].transform.SetAsLastSibling();
                ballNameText.GetComponent<Text>().text = GameState.shopItems[i].description;
                selectedBallIndex = i;

                if(GameState.previousBallIndex != selectedBallIndex) {
                    ballInfoText.GetComponent<Text>().text = string.Empty;
                    shopBalls[i].GetComponent<Image>().material = GameState.shopItems[selectedBallIndex].unlocked ? GameState.Instance.normalSprite : GameState.Instance.grayscaleSprite;
                    ballNameText.GetComponent<Text>().color = GameState.shopItems[selectedBallIndex].unlocked ? Color.white : fadeColor;
                    shopBalls[i].GetComponent<Image>().color = GameState.shopItems[selectedBallIndex].unlocked ? Color.white : fadeColor;
                    shopBalls[i].GetComponent<ShopBallScript>().LockImage.enabled = !GameState.shopItems[selectedBallIndex].unlocked;

                    if(GameState.shopItems[selectedBallIndex].unlocked) {  
						buyButton.SetActive(false);
						lockedButton.SetActive(false);
                        infoButton.SetActive(false);
                        continueButton.SetActive(true);
                        shareButton.SetActive(true);
                    }

					if(!GameState.shopItems[selectedBallIndex].unlocked) {
                        continueButton.SetActive(false);
                        shareButton.SetActive(false);
						infoButton.SetActive(false);
						lockedButton.SetActive(false);
						buyButton.SetActive(false);

                        bool available = false;
                        PurchasableItem pI = Unibiller.GetPurchasableItemById(GameState.shopItems[selectedBallIndex].iap_id);

                        if(pI.AvailableToPurchase) {
                            available = true;
                        }

						if(available) {
                            if(GameState.shopItems[selectedBallIndex].id == 51) {
								ballInfoText.GetComponent<Text>().text = GameState.GetLocalisedString(49);
                                infoButton.SetActive(true);

                                if(pI.isoCurrencySymbol.Equals("USD") || pI.isoCurrencySymbol.Equals("GBP") || pI.isoCurrencySymbol.Equals("JPY")) {
                                    infoBuyButtonText.GetComponent<Text>().text = pI.localizedPriceString;
                                }
                                else {
                                    infoBuyButtonText.GetComponent<Text>().text = pI.priceInLocalCurrency.ToString("F2") + " " + pI.isoCurrencySymbol;
                                }
                            }
                            else {
                                if(pI.isoCurrencySymbol.Equals("USD") || pI.isoCurrencySymbol.Equals("GBP") || pI.isoCurrencySymbol.Equals("JPY")) {
                                    buyButtonText.GetComponent<Text>().text = pI.localizedPriceString;
                                }
                                else {
                                    buyButtonText.GetComponent<Text>().text = pI.priceInLocalCurrency.ToString("F2") + " " + pI.isoCurrencySymbol;
                                }
                            }

                            buyButton.SetActive(true);
						}
						else {
							buyButton.SetActive(false);
							lockedButton.SetActive(true);
						}
					}

                    GameState.previousBallIndex = selectedBallIndex;

                    selectedPosX = shopBalls[i].GetComponent<RectTransform>().localPosition.x;
                }

                selectedPosX = Mathf.Lerp(selectedPosX, 0f, Time.deltaTime * 20f);
                shopBalls[i].GetComponent<RectTransform>().localPosition = new Vector3(selectedPosX, 0f, 0f);

				setNameColor = true;
			}
            else {
				shopBalls[i].GetComponent<RectTransform>().localPosition = new Vector3(i * padding + offsetX, 0f, 0f);
                shopBalls[i].GetComponent<RectTransform>().localPosition += new Vector3(setNameColor ? padding * 0.8f : -padding * 0.8f, 0f, 0f);
                scale = Mathf.Lerp(shopBalls[i].GetComponent<RectTransform>().localScale.x, unselectedScale, Time.deltaTime * 20f);
            }
            
            shopBalls[i].GetComponent<RectTransform>().localScale = new Vector2(scale, scale);
        }
    }

    public void Overview() {
        overview = !overview;

        if(overview) {
            UpdateOverview();
            ballInfoText.GetComponent<Text>().text = string.Empty;
            infoButton.SetActive(false);
        }
        else {
            for (int i = 0; i < shopBalls.Length; ++i) {
                shopBalls[i].GetComponent<ShopBallScript>().LockImage.transform.localScale = Vector2.one;
                shopBalls[i].GetComponent<ShopBallScript>().LockImage.transform.localPosition = new Vector2(-40, 40);
            }
            
            GameState.previousBallIndex = -1;
            ballNameText.SetActive(true);
            UpdateBalls();
        }

        overviewButtonImage.GetComponent<Image>().sprite = Resources.Load<Sprite>(GameState.spritesPath + (overview ? "button-ball-white" : "button-balls"));
    }

    public void UpdateOverview() {
        ballNameText.SetActive(false);
        buyButton.SetActive(false);
        continueButton.SetActive(false);
        shareButton.SetActive(true);
		lockedButton.SetActive(false);
		
		float scl = 0.5f;

        for (int i = 0; i < shopBalls.Length; ++i) {
            int j = Mathf.FloorToInt((float)i / (float)ballsPerRow);

            shopBalls[i].GetComponent<RectTransform>().localPosition = new Vector3((i % ballsPerRow - ((float)ballsPerRow / 2f) + 0.5f) * overviewPaddingHorizontal, ((float)rowsHalf - j) * ShopScript.overviewPaddingVertical, 0f);
            shopBalls[i].GetComponent<RectTransform>().localScale = new Vector2(scl, scl);
            
            shopBalls[i].GetComponent<ShopBallScript>().LockImage.transform.localScale = new Vector2(1.5f, 1.5f);
            shopBalls[i].GetComponent<ShopBallScript>().LockImage.transform.localPosition = new Vector2(-20f, 20f);
        }
    }

    public void InfoOnCurrentItem() {
		ItemInfo(true, selectedBallIndex);
	}

	public void InfoBuy() {
		InfoClose();
		GameState.Instance.PurchaseCurrentItem();
	}

	public void InfoClose() {
		ItemInfo(false);
	}

    private void SetDiamondHolder(GameObject _holder, bool _playSound) {
        for(int j = 0; j < uiballsCount; ++j) {
            uiballs[j].transform.SetParent(_holder.transform, false);
            uiballs[j].GetComponent<UIDiamondScript>().playSound = _playSound;
        }
    }

    private void InitInfoDiamonds() {
        uiballs = new GameObject[uiballsCount];

        for(int j = 0; j < uiballsCount; ++j) {
            Sprite sprite = Resources.Load<Sprite>(GameState.spritesPath + "diamond" + (Random.value > 0.7f ? "-red" : string.Empty));
            uiballs[j] = Instantiate(Resources.Load(GameState.prefabsPath + "UIDiamond"), Vector3.zero, Quaternion.identity) as GameObject;
            uiballs[j].SetActive(false);
            uiballs[j].GetComponent<UIDiamondScript>().playSound = false;

            uiballs[j].transform.SetParent(infoUIBallsHolder.transform, false);
            uiballs[j].GetComponent<RectTransform>().sizeDelta = new Vector2(100f * (sprite.bounds.size.x / sprite.bounds.size.y), 100f);
            uiballs[j].GetComponent<Image>().sprite = sprite;
        }

        lastBallTime = Time.time;
        screenSize = GameState.Instance.UIGame.GetComponent<RectTransform>().sizeDelta * 0.9f;
        infoDiamondsInited = true;
    }

	public void ItemInfo (bool _show, int _ballIndex = -1) {
		if(_show) {
            itemInfoOn = true;

			Sprite sprite = Resources.Load<Sprite>(GameState.spritesPath + "ball" + GameState.shopItems[_ballIndex].id.ToString("D2"));
			infoBallImage.GetComponent<Image>().sprite = sprite;
			infoBallImage.GetComponent<RectTransform>().sizeDelta = new Vector2(100f * (sprite.bounds.size.x / sprite.bounds.size.y), 100f);
			infoBallImage.GetComponent<RectTransform>().localScale = new Vector2(ShopScript.selectedScale, ShopScript.selectedScale);

			infoBallImage.GetComponent<Image>().material = GameState.Instance.normalSprite;
            infoBallImage.GetComponent<Image>().color = Color.white;
			ballInfoText.GetComponent<Text>().text = string.Empty;
            infoBallNameText.GetComponent<Text>().text = GameState.shopItems[_ballIndex].description;

			infoBallText1.GetComponent<Text>().text = GameState.GetLocalisedString(50);
			infoBallText2.GetComponent<Text>().text = GameState.GetLocalisedString(51);

			infoPanel.SetActive(true);
			ballHolder.SetActive(false);

            if(!infoDiamondsInited) {
                InitInfoDiamonds();
            }

            SetDiamondHolder(infoUIBallsHolder, false);
		}
		else {
			infoPanel.SetActive(false);
			ballHolder.SetActive(true);

			ballInfoText.GetComponent<Text>().text = GameState.GetLocalisedString(49);

            itemInfoOn = false;
		}
	}
}
