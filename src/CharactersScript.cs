/*
 * Runs a character shop screen. Awake builds one image per entry of GameState.characterItems and
 * places it in a horizontal carousel. Update scrolls the carousel by drag with inertia, and
 * UpdateCharacters enlarges whichever image sits near the centre and shows its name, price and
 * buttons. Overview swaps the carousel for a grid where a tap picks a character and returns to the
 * carousel. An info panel and a purchase flash both draw falling diamonds from a pool created on
 * first use, and skin buttons recolour the shared skin materials. Most methods share offsetX,
 * selectedCharacter and GameState.previousCharacterId; setting the last one to -1 forces the next
 * UpdateCharacters to refresh the buttons and text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CharactersScript : MonoBehaviour 
{
	/// <summary>
	/// Size of the diamond pool. InitInfoDiamonds, SetDiamondHolder and UpdatePanelDiamonds all
	/// loop to this count, so uidiamonds must hold at least this many entries.
	/// </summary>
	public static int uidiamondsCount = 40;
	/// <summary>
	/// InitInfoDiamonds replaces this array on first use, so anything assigned here beforehand is
	/// discarded.
	/// </summary>
	public GameObject[] uidiamonds;
	public GameObject characterHolder;
	public GameObject continueButton;
	public GameObject shareButton;
	public GameObject buyButton;
	public GameObject buyButtonText;
	public GameObject lockedButton;
	public GameObject purchasePanel;
	public GameObject debugButton;
	public GameObject characterNameText;
	public GameObject characterInfoText;
	public GameObject characterCountText;
	public GameObject overviewButtonImage;
	public GameObject infocharacterNameText;
	public GameObject infoButton;
	public GameObject infoBuyButtonText;

	private bool itemInfoOn;
	public GameObject infoPanel;
	public GameObject infocharacterImage;
	public GameObject infocharacterText1;
	public GameObject infocharacterText2;


	public GameObject infoUICharactersHolder;
	public GameObject shopUICharactersHolder;

	public GameObject PurchaseFlashPanel;

	public GameObject SkinButton1;
	public GameObject SkinButton1Image;
	public GameObject SkinButton2;
	public GameObject SkinButton2Image;
	public GameObject SkinButton3;
	public GameObject SkinButton3Image;
	public GameObject SkinButton4;
	public GameObject SkinButton4Image;
	public GameObject SkinButton5;
	public GameObject SkinButton5Image;
	public GameObject SkinButton6;
	public GameObject SkinButton6Image;
	/// <summary>
	/// True while skin buttons 2 to 6 are shown. SkinButtonPressed reads it to choose between
	/// picking a colour and unfolding.
	/// </summary>
	private bool skinUnfolded = false;
	/// <summary>
	/// Anchored position of SkinButton1, captured in Awake. The other skin buttons start here and
	/// slide out from it.
	/// </summary>
	private float ballPosX;
	private float ballPosY;

	/// <summary>
	/// Carousel slot spacing and the target scales for the centred and other images, in
	/// characterHolder local units.
	/// </summary>
	private static float padding 			= 180;
	private static float unselectedScale 	= 2.8f;
	private static float selectedScale 		= 4.5f;

	/// <summary>
	/// Grid layout for the overview. Cells are 85 units apart with 7 per row, and the top row sits
	/// rowsHalf cells above the centre.
	/// </summary>
	private static float overviewPadding 	= 85f;
	private static int charactersPerRow 	= 7;
	private static int rowsHalf 			= 4;
	private static Color fadeColor = new Color (1f, 1f, 1f, 0.5f);

	/// <summary>
	/// Drag state. offsetX runs from -(count-1)*padding to 0, and image i is centred when offsetX
	/// is -i*padding.
	/// </summary>
	private bool touchDown;
	private float velocity;
	private float offsetX = 0;
	private Vector3 touchStart;
	private float selectedPosX;

	/// <summary>
	/// Parallel arrays in dictionary enumeration order. A position in them is not a character id.
	/// </summary>
	private GameObject[] shopCharacters;
	private int[] characterIds;
	private bool charactersInited;

	/// <summary>
	/// Holds a character id, not an array position.
	/// </summary>
	public int selectedCharacter;
	private float screenScale;
	private bool overview;

	private bool infoDiamondsInited;
	private float lastCharacterTime;
	private Vector2 screenSize;

	void Awake()
	{
	
		// Converts screen pixels to a 1136-tall reference. On a 2272-pixel screen the factor is 2,
		// so a 360-pixel drag moves the carousel 180 units, which is one slot.
		screenScale = Screen.height / 1136f;

		shopCharacters = new GameObject[GameState.characterItems.Count];
		characterIds = new int[GameState.characterItems.Count];

		int i=0;
		foreach(KeyValuePair<int, GameState.CharacterItem> entry in GameState.characterItems) 
		{
			characterIds[i] = entry.Value.id;

			shopCharacters[i] = Instantiate(Resources.Load(GameState.prefabsPath + "CharacterImage"), Vector2.zero, Quaternion.identity) as GameObject;
			shopCharacters[i].SetActive(true);
			shopCharacters[i].transform.SetParent(characterHolder.transform, false);
			shopCharacters[i].GetComponent<RectTransform>().localPosition = new Vector2(i * padding, 0);

			// Sprites are named by a two-digit id, so id 7 loads "character07".
			Sprite newSprite = Resources.Load<Sprite>(GameState.spritesPath + "character" + characterIds[i].ToString("D2"));	
			// Keeps the sprite's aspect ratio at a height of 100. A sprite 1.5 times wider than
			// tall gets a width of 150.
			shopCharacters[i].GetComponent<RectTransform>().sizeDelta = new Vector2(100 * (newSprite.bounds.size.x / newSprite.bounds.size.y), 100);
			shopCharacters[i].GetComponent<Image>().sprite = newSprite;

			// Locked characters get the grayscale material, half alpha and a visible lock icon.
			shopCharacters[i].GetComponent<Image>().material = entry.Value.unlocked ? GameState.Instance.normalSkinSprite : GameState.Instance.grayscaleSkinSprite;
			shopCharacters[i].GetComponent<Image>().color = entry.Value.unlocked ? Color.white : fadeColor;

			shopCharacters[i].GetComponent<ShopBallScript>().LockImage.enabled = !entry.Value.unlocked;
			shopCharacters[i].GetComponent<ShopBallScript>().LockImage.transform.localScale = Vector2.one;
			shopCharacters[i].GetComponent<ShopBallScript>().LockImage.transform.localPosition = new Vector2(-20,30);

			shopCharacters[i].GetComponent<RectTransform>().localScale = Vector2.one;
			++i;
		}

		charactersInited = true;

		characterCountText.SetActive(true);
		// The denominator is the entry count minus one, so 20 entries show "n/19".
		characterCountText.GetComponent<Text>().text = GameState.Instance.characterItemsUnlocked.ToString() + "/" + (shopCharacters.Length-1).ToString();

		itemInfoOn = false;
		infoDiamondsInited = false;

		ballPosX = SkinButton1.GetComponent<RectTransform>().anchoredPosition.x;
		ballPosY = SkinButton1.GetComponent<RectTransform>().anchoredPosition.y;
	}

	void Start()
	{
		debugButton.SetActive(false);
	}

	/// <summary>
	/// On first activation Awake has already run, so charactersInited is true here and the carousel
	/// is laid out straight away.
	/// </summary>
	void OnEnable()
	{
		Init();
		if(charactersInited)UpdateCharacters();
	}

	/// <summary>
	/// Resets the screen each time it is enabled: it centres the selected character, reapplies the
	/// lock visuals from the current unlocked flags and resets the buttons, texts and skin picker.
	/// </summary>
	private void Init()
	{
		PurchaseFlashPanel.SetActive(false);

		// When random is chosen, id 0 is centred.
		selectedCharacter = GameState.randomCharacter ? 0 : GameState.currentCharacter;
		selectedPosX = 0;
		touchDown = false;
		velocity = 0;
		offsetX = 0;

		if(charactersInited)
		{
			for(int i = 0; i < characterIds.Length; ++i)
			{
				if(characterIds[i] == selectedCharacter)
				{
					// Centres the match. Placing it at 0 means the selectedPosX easing in
					// UpdateCharacters starts from the centre rather than sliding in.
					offsetX = -i * padding;
					shopCharacters[i].GetComponent<RectTransform>().localPosition = new Vector3(0,0,0);
					break;
				}
			}
		
			int index=0;
			// Refreshes the appearance, since unlock flags may have changed since Awake. The
			// arrays were sized in Awake, so the dictionary must not have gained entries.
			foreach(KeyValuePair<int, GameState.CharacterItem> entry in GameState.characterItems) 
			{
				characterIds[index] = entry.Value.id;

				shopCharacters[index].GetComponent<Image>().material = entry.Value.unlocked ? GameState.Instance.normalSkinSprite : GameState.Instance.grayscaleSkinSprite;
				shopCharacters[index].GetComponent<Image>().color = entry.Value.unlocked ? Color.white : fadeColor;

				shopCharacters[index].GetComponent<ShopBallScript>().LockImage.enabled = !entry.Value.unlocked;
				shopCharacters[index].GetComponent<ShopBallScript>().LockImage.transform.localScale = Vector2.one;
				shopCharacters[index].GetComponent<ShopBallScript>().LockImage.transform.localPosition = new Vector2(-20,30);

				shopCharacters[index].GetComponent<RectTransform>().localScale = Vector2.one;

				index++;

			}
		
		
			// Recounts unlocks for the counter text that Update rewrites every frame.
			GameState.Instance.CountUnlockedCharacterItems();

		

		}

		touchStart = Vector3.zero;

		PurchasePanel(false);
		infoPanel.SetActive(false);

		continueButton.SetActive(true);
		shareButton.SetActive(true);
		buyButton.SetActive(false);
		lockedButton.SetActive(false);

		characterNameText.SetActive(true);
		characterNameText.GetComponent<Text>().text = string.Empty;
		characterInfoText.SetActive(true);
		characterInfoText.GetComponent<Text>().text = string.Empty;

		// No id equals -1, so the next centred character always triggers a full refresh of its
		// buttons and text.
		GameState.previousCharacterId = -1;

		overview = false;
		overviewButtonImage.GetComponent<Image>().sprite = Resources.Load<Sprite>(GameState.spritesPath + "button-balls");

		skinUnfolded = false;

		SkinButton2.SetActive(false);
		SkinButton3.SetActive(false);
		SkinButton4.SetActive(false);
		SkinButton5.SetActive(false);
		SkinButton6.SetActive(false);
		// Makes the folded skin button show the outline colour that is currently active.
		SkinButton1Image.GetComponent<Image>().material.SetColor("_Color1out",GameState.Instance.normalSkinSprite.GetColor("_Color1out"));
	}

	public void PurchasePanel(bool _on)
	{
		purchasePanel.SetActive(_on);
	}

	/// <summary>
	/// Fades a white flash out over 0.3 s with QuadEaseIn. With _piggyBank, it first moves the
	/// diamond pool under the shop holder with sound on. It then spawns diamonds during the flash
	/// and for one more second. The integer Random.Range excludes its upper bound, so crowd clips 1
	/// to 7 and clap clips 1 to 5 can play.
	/// </summary>
	public IEnumerator PurchaseFlashPanelCoroutine(bool _piggyBank)
	{
		PurchaseFlashPanel.SetActive(true);
		if(_piggyBank)
		{
			if(!infoDiamondsInited)InitInfoDiamonds();
			SetDiamondHolder(shopUICharactersHolder, true);
		}
		GameState.Instance.PlayClipAtPoint((Resources.Load(GameState.sfxPath + "crowd-0" + Random.Range(1,8)) as AudioClip), transform.position, 1f, 1f);
		GameState.Instance.PlayClipAtPoint((Resources.Load(GameState.sfxPath + "clap-0" + Random.Range(1,6)) as AudioClip), transform.position, 1f, 1f);

		float startTime = Time.time;
		float flashTime = 0.3f;
		startTime = Time.time;
		while(Time.time - startTime <= flashTime)
		{
			float alpha = 1f - GameState.QuadEaseIn(Time.time - startTime, 0,1f,flashTime);
			PurchaseFlashPanel.GetComponent<Image>().color = new Color(1,1,1,alpha);
			if(_piggyBank)UpdatePanelDiamonds(false);
			yield return null;

		}
		PurchaseFlashPanel.SetActive(false);

		if(_piggyBank)
		{
			startTime = Time.time;
			flashTime = 1f;
			while(Time.time - startTime <= flashTime)
			{
				UpdatePanelDiamonds(false);
				yield return null;
			}
		}
	}

	/// <summary>
	/// Spawns at most one diamond per 0.05 s. It takes the first inactive pool entry, places it at
	/// a random x within ±screenSize.x/2.2 and a y between screenSize.y/1.7 and screenSize.y/1.3
	/// above centre, and gives it a random speed, spin, tilt and scale. When every entry is active
	/// nothing spawns until one becomes inactive again. The pool must exist first.
	/// </summary>
	private void UpdatePanelDiamonds(bool _scaleDiamond)
	{
		if(Time.time - lastCharacterTime > 0.05f)
		{
			for(int i=0;i<uidiamondsCount;++i)
			{
				if(!uidiamonds[i].activeSelf)
				{
					uidiamonds[i].GetComponent<RectTransform>().localPosition = new Vector2(Random.Range(-screenSize.x/2.2f, screenSize.x/2.2f) , Random.Range(screenSize.y/1.7f, screenSize.y/1.3f));
					uidiamonds[i].GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,Random.Range(-50f,50f));
					uidiamonds[i].GetComponent<UIDiamondScript>().speed = Random.Range(10f, 20f);
					uidiamonds[i].GetComponent<UIDiamondScript>().rotationSpeed = Random.Range(-500f, 500f);
					float scale = Random.Range(0.3f, 0.8f);
					uidiamonds[i].GetComponent<UIDiamondScript>().transform.localScale = new Vector2(scale,scale);

					uidiamonds[i].SetActive(true);
					break;
				}
			}
			lastCharacterTime = Time.time;
		}

		if(_scaleDiamond)
		{
			// Pulses the info image between scales 4.4 and 4.6, five times every 2π seconds.
			float scaleOffset = Mathf.Sin(Time.time * 10) * 0.1f;
			infocharacterImage.GetComponent<RectTransform>().localScale = new Vector2(selectedScale + scaleOffset, selectedScale + scaleOffset);
		}
	}

	/// <summary>
	/// Handles input in priority order. An open purchase panel blocks everything. The info panel
	/// keeps spawning diamonds but blocks scrolling. The overview handles grid taps only. Otherwise
	/// the carousel is dragged and coasts.
	/// </summary>
	void Update()
	{

		if(purchasePanel.activeSelf)return;

		if(itemInfoOn)
		{
			UpdatePanelDiamonds(true);
		}

		if(infoPanel.activeSelf)return;

		if(overview)
		{
			if(Input.GetMouseButtonDown(0))
			{
				GameState.Instance.PlayButton(false);
			}

			if (Input.GetMouseButtonUp(0))
			{
				// Rows needed for the grid; 20 characters need 3 rows.
				int rowsCount = Mathf.CeilToInt((float)shopCharacters.Length/(float)charactersPerRow);

				Vector2 inputPosition = Input.mousePosition/screenScale;

				// Inverts UpdateOverview's column placement about the screen centre. A tap at the
				// exact centre gives (0 + 3.5*85)/85 = 3.5, which floors to column 3, the column
				// UpdateOverview places at x = 0.
				int posX = Mathf.FloorToInt((inputPosition.x - (Screen.width/screenScale)/2 + charactersPerRow/2f*overviewPadding)/overviewPadding);
				// Measures distance below the centre and adds 4.5 cells. A tap at the centre gives
				// 382.5/85, which floors to row 4, the row placed at y = 0. A tap 340 units above
				// the centre gives row 0.
				int posY = Mathf.FloorToInt(((Screen.height/screenScale) - inputPosition.y - (Screen.height/screenScale)/2 + (rowsHalf+(3f/6f))*overviewPadding)/overviewPadding);

				if(posX>=0 && posX<charactersPerRow && posY>=0 && posY<rowsCount)
				{
					int touchedBallIndex = posY*charactersPerRow + posX;

					// The last row may be partly empty, so a valid cell can still lie past the end
					// of the array.
					if(touchedBallIndex>=0 && touchedBallIndex<shopCharacters.Length)
					{
						selectedCharacter = characterIds[touchedBallIndex];

						// Centres the tapped character in the carousel. Overview() then toggles
						// back to carousel mode and re-lays it out.
						offsetX = -touchedBallIndex * padding;
						shopCharacters[touchedBallIndex].GetComponent<RectTransform>().localPosition = new Vector3(1,0,0);

						Overview();
						GameState.Instance.PlayButton(true);
					}
				}
			}
			return;
		}
		// TOUCH
		bool ignoreTouch = false;
		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				// A touch that begins on a UI element must not start a drag.
				if (GameState.IsPointerOverGameObject(Input.GetTouch(0).fingerId))ignoreTouch = true;
			}
		}

		// Pointer id -1 checks the mouse pointer against the UI.
		if (Input.GetMouseButtonDown(0) && ignoreTouch==false && GameState.IsPointerOverGameObject(-1) == false)
		{
			touchDown = true;
			touchStart = Input.mousePosition;
		}

		if (Input.GetMouseButton (0) && touchDown)
		{
			// Moves the carousel by this frame's pointer movement in reference units, clamped so
			// the first and last images can reach the centre but not pass it.
			Vector3 touchOffset = touchStart - Input.mousePosition;
			offsetX -= touchOffset.x/screenScale;

			offsetX = Mathf.Clamp(offsetX, -(shopCharacters.Length-1)*padding, 0);

			touchStart = Input.mousePosition;
			UpdateCharacters();
		}

		if (Input.GetMouseButtonUp(0) && touchDown)
		{
			Vector3 touchOffset = touchStart - Input.mousePosition;
			// Release speed is only the last frame's movement. Below 7 units it counts as a tap
			// with no coasting.
			velocity = touchOffset.x/screenScale;

			if(Mathf.Abs(velocity) < 7)
			{
				velocity = 0;
			}

			touchDown = false;
		}

		if(!touchDown)
		{
			// Coasting decays by a factor of deltaTime*3 each frame and stops below 5. At 60 fps,
			// a velocity of 30 becomes 28.5 the next frame. offsetX can come to rest between
			// slots.
			velocity = Mathf.Lerp(velocity, 0, Time.deltaTime * 3);

			if(Mathf.Abs(velocity) < 5)
			{
				velocity = 0;
			}

			offsetX -= velocity;

			offsetX = Mathf.Clamp(offsetX, -(shopCharacters.Length-1)*padding, 0);
			UpdateCharacters();
		}


		//set character count
		characterCountText.GetComponent<Text>().text = GameState.Instance.characterItemsUnlocked.ToString() + "/" + (shopCharacters.Length-1).ToString();
	}

	/// <summary>
	/// Lays out every image around the one whose slot lies within half a padding of the centre.
	/// That image eases toward scale 4.5 and position 0. Images before it are pushed 144 units
	/// left, images after it 144 units right, and both ease toward scale 2.8. With offsetX = -370,
	/// image 2 is 10 from centre and is chosen; image 1 sits at -334 and image 3 at 314. At an
	/// exact midpoint such as offsetX = -90, no image qualifies.
	/// </summary>
	public void UpdateCharacters()
	{
		bool selected = false;

		for(int i = 0; i < shopCharacters.Length; ++i)
		{
			float newScale = 1;

			if(Mathf.Abs(((i * padding) + offsetX)) < padding/2)
			{
				newScale = Mathf.Lerp(shopCharacters[i].GetComponent<RectTransform>().localScale.x, selectedScale, Time.deltaTime*20);
				// Draws the centred image on top of its neighbours.
				shopCharacters[i].transform.SetAsLastSibling();

				// Looks up by id, so the dictionary keys must equal the items' id fields.
				characterNameText.GetComponent<Text>().text = GameState.characterItems[characterIds[i]].description;
				selectedCharacter = characterIds[i];

				// The heavier refresh below runs once per change of centred character, not every
				// frame.
				if(GameState.previousCharacterId != selectedCharacter)
				{
					characterInfoText.GetComponent<Text>().text = string.Empty;

					shopCharacters[i].GetComponent<Image>().material = GameState.characterItems[selectedCharacter].unlocked ? GameState.Instance.normalSkinSprite : GameState.Instance.grayscaleSkinSprite;
					characterNameText.GetComponent<Text>().color = GameState.characterItems[selectedCharacter].unlocked ? Color.white : fadeColor;
					shopCharacters[i].GetComponent<Image>().color = GameState.characterItems[selectedCharacter].unlocked ? Color.white : fadeColor;

					shopCharacters[i].GetComponent<ShopBallScript>().LockImage.enabled = !GameState.characterItems[selectedCharacter].unlocked;

					if(GameState.characterItems[selectedCharacter].unlocked)
					{
						buyButton.SetActive(false);
						lockedButton.SetActive(false);
						infoButton.SetActive(false);
						continueButton.SetActive(true);
						shareButton.SetActive(true);
					}

					if(!GameState.characterItems[selectedCharacter].unlocked)
					{
						continueButton.SetActive(false);
						shareButton.SetActive(false);
						infoButton.SetActive(false);
						lockedButton.SetActive(false);
						buyButton.SetActive(false);

						bool available = false;

						// Asks Unibiller for the store item. If it is not available to purchase,
						// the locked button shows instead of buy.
						PurchasableItem pItem = Unibiller.GetPurchasableItemById(GameState.characterItems[selectedCharacter].iap_id);

						if(pItem.AvailableToPurchase)
						{
							available = true;
						}

						if(available)
						{
							// Only id 51 puts its price on the info panel's buy text and shows the
							// info button.
							if(selectedCharacter == 51)
							{
								characterInfoText.GetComponent<Text>().text = GameState.GetLocalisedString(49);
								infoButton.SetActive(true);
								// For USD, GBP and JPY the store's localized string is shown.
								// Other currencies show the amount with two decimals and the ISO
								// code, so 0.99 in euros shows "0.99 EUR".
								if(pItem.isoCurrencySymbol.Equals("USD") || pItem.isoCurrencySymbol.Equals("GBP") || pItem.isoCurrencySymbol.Equals("JPY"))                                                                  
								{                                                                                                                                                                                                   
									infoBuyButtonText.GetComponent<Text>().text = pItem.localizedPriceString;                                                                                        
								}                                                                                                                                                                                                   
								else                                                                                                                                                                                                
								{                                                                                                                                                                                                   
									infoBuyButtonText.GetComponent<Text>().text = pItem.priceInLocalCurrency.ToString("F2") + " " + pItem.isoCurrencySymbol;                                                                        
								}    
							}
							else
							{
								if(pItem.isoCurrencySymbol.Equals("USD") || pItem.isoCurrencySymbol.Equals("GBP") || pItem.isoCurrencySymbol.Equals("JPY"))                                                                  
								{                                                                                                                                                                                                   
									buyButtonText.GetComponent<Text>().text = pItem.localizedPriceString;                                                                                        
								}                                                                                                                                                                                                   
								else                                                                                                                                                                                                
								{                                                                                                                                                                                                   
									buyButtonText.GetComponent<Text>().text = pItem.priceInLocalCurrency.ToString("F2") + " " + pItem.isoCurrencySymbol;                                                                        
								}     
							}
							buyButton.SetActive(true);
						}
						else
						{
							buyButton.SetActive(false);
							lockedButton.SetActive(true);
						}
					}

					GameState.previousCharacterId = selectedCharacter;

					// The ease starts from where the image currently sits, so a newly centred
					// image glides in rather than jumping.
					selectedPosX = shopCharacters[i].GetComponent<RectTransform>().localPosition.x;
				}



				// Moves about a third of the remaining distance per frame at 60 fps.
				selectedPosX = Mathf.Lerp(selectedPosX, 0f, Time.deltaTime*20);
				shopCharacters[i].GetComponent<RectTransform>().localPosition = new Vector3(selectedPosX, 0, 0);

				selected = true;
			}
			else
			{
				shopCharacters[i].GetComponent<RectTransform>().localPosition = new Vector3((i * padding) + offsetX, 0, 0);
				shopCharacters[i].GetComponent<RectTransform>().localPosition += new Vector3((selected ? padding*0.8f : -padding*0.8f), 0, 0);
				newScale = Mathf.Lerp(shopCharacters[i].GetComponent<RectTransform>().localScale.x, unselectedScale, Time.deltaTime*20);
			}

			shopCharacters[i].GetComponent<RectTransform>().localScale = new Vector2(newScale, newScale);
		}
	
	}

	/// <summary>
	/// While folded, only id 3 unfolds the five extra buttons. While unfolded, any id folds them
	/// and is stored as skinColor. Ids 1 to 6 pick colours 3, 2, 1, 4, 5 and 6 in that order; any
	/// other id changes no colour.
	/// </summary>
	public void SkinButtonPressed(int _id)
	{
		if(skinUnfolded)
		{
			skinUnfolded = false;
			SkinButton2.SetActive(false);
			SkinButton3.SetActive(false);
			SkinButton4.SetActive(false);
			SkinButton5.SetActive(false);
			SkinButton6.SetActive(false);

			GameState.Instance.skinColor = _id;

			if(_id == 1)
			{
				GameState.Instance.normalSkinSprite.SetColor("_Color1out", GameState.skinColor3);
			}
			else if(_id == 2)
			{
				GameState.Instance.normalSkinSprite.SetColor("_Color1out", GameState.skinColor2);
			}
			else if(_id == 3)
			{
				GameState.Instance.normalSkinSprite.SetColor("_Color1out", GameState.skinColor1);
			}
			else if(_id == 4)
			{
				GameState.Instance.normalSkinSprite.SetColor("_Color1out", GameState.skinColor4);
			}
			else if(_id == 5)
			{
				GameState.Instance.normalSkinSprite.SetColor("_Color1out", GameState.skinColor5);
			}
			else if(_id == 6)
			{
				GameState.Instance.normalSkinSprite.SetColor("_Color1out", GameState.skinColor6);
			}

			// Copies the colour to the grayscale material so locked characters use the same
			// outline.
			GameState.Instance.grayscaleSkinSprite.SetColor("_Color1out",GameState.Instance.normalSkinSprite.GetColor("_Color1out"));

			SkinButton1Image.GetComponent<Image>().material.SetColor("_Color1out",GameState.Instance.normalSkinSprite.GetColor("_Color1out"));
		}
		else
		{
			if(_id == 3)
			{
				skinUnfolded = true;
				SkinButton1Image.GetComponent<Image>().material.SetColor("_Color1out",GameState.skinColor1);

				SkinButton2Image.GetComponent<Image>().material.SetColor("_Color1out",GameState.skinColor2);

				SkinButton3Image.GetComponent<Image>().material.SetColor("_Color1out",GameState.skinColor3);

				SkinButton4Image.GetComponent<Image>().material.SetColor("_Color1out",GameState.skinColor4);

				SkinButton5Image.GetComponent<Image>().material.SetColor("_Color1out",GameState.skinColor5);

				SkinButton6Image.GetComponent<Image>().material.SetColor("_Color1out",GameState.skinColor6);

				// Each button starts on SkinButton1 and slides to a 2×3 grid: offsets (-140,0),
				// (-280,0), (-280,-110), (-140,-110) and (0,-110).
				SkinButton2.SetActive(true);
				SkinButton2.GetComponent<RectTransform>().anchoredPosition = new Vector2(ballPosX, ballPosY);
				StartCoroutine(SlideToPosAnchored(SkinButton2, 0, new Vector2(ballPosX-140, ballPosY), false, 0));

				SkinButton3.SetActive(true);
				SkinButton3.GetComponent<RectTransform>().anchoredPosition = new Vector2(ballPosX, ballPosY);
				StartCoroutine(SlideToPosAnchored(SkinButton3, 0, new Vector2(ballPosX-280, ballPosY), false, 0));

				SkinButton4.SetActive(true);
				SkinButton4.GetComponent<RectTransform>().anchoredPosition = new Vector2(ballPosX, ballPosY);
				StartCoroutine(SlideToPosAnchored(SkinButton4, 0, new Vector2(ballPosX-280, ballPosY-110), false, 0));

				SkinButton5.SetActive(true);
				SkinButton5.GetComponent<RectTransform>().anchoredPosition = new Vector2(ballPosX, ballPosY);
				StartCoroutine(SlideToPosAnchored(SkinButton5, 0, new Vector2(ballPosX-140, ballPosY-110), false, 0));

				SkinButton6.SetActive(true);
				SkinButton6.GetComponent<RectTransform>().anchoredPosition = new Vector2(ballPosX, ballPosY);
				StartCoroutine(SlideToPosAnchored(SkinButton6, 0, new Vector2(ballPosX, ballPosY-110), false, 0));
			}
		}
	}


	/// <summary>
	/// After _delay, eases the anchored position to _finalPos over 0.3 s with QuadEaseOut, then
	/// sets the exact final position because the loop can stop short. With _playSound it plays one
	/// slide sound once the ease passes 0.9.
	/// </summary>
	private IEnumerator SlideToPosAnchored(GameObject _object ,float _delay, Vector2 _finalPos, bool _playSound, int _order)
	{
		yield return new WaitForSeconds(_delay);

		Vector2 startPos = _object.GetComponent<RectTransform>().anchoredPosition;

		float timeStarted = Time.time;
		float duration = 0.3f;
		bool soundPlayed = false;
		while(Time.time - timeStarted <= duration)
		{
			float t = GameState.QuadEaseOut(Time.time - timeStarted, 0f,1f,duration);

			_object.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startPos, _finalPos, t);

			if(_playSound && !soundPlayed && t > 0.9f)
			{
				GameState.Instance.PlayClipAtPoint((Resources.Load(GameState.sfxPath + "button-slide-04") as AudioClip), GetComponent<RectTransform>().anchoredPosition, 1+_order*0.0f, 0.8f);
				soundPlayed = true;
			}
			yield return null;
		}

		_object.GetComponent<RectTransform>().anchoredPosition = _finalPos;
	}

	/// <summary>
	/// Toggles between carousel and grid. Leaving the grid restores the lock icon transforms,
	/// forces a refresh through previousCharacterId, and re-lays the carousel.
	/// </summary>
	public void Overview()
	{
		overview = !overview;

		if(overview)
		{
			UpdateOverview();
		}
		else
		{
			for(int i = 0; i < shopCharacters.Length; ++i)
			{
				shopCharacters[i].GetComponent<ShopBallScript>().LockImage.transform.localScale = Vector2.one;
				shopCharacters[i].GetComponent<ShopBallScript>().LockImage.transform.localPosition = new Vector2(-20,30);
			}

			GameState.previousCharacterId = -1;
			characterNameText.SetActive(true);
			UpdateCharacters();
		}

		overviewButtonImage.GetComponent<Image>().sprite = Resources.Load<Sprite>(GameState.spritesPath + (overview ? "button-ball-white" : "button-balls"));
	}

	/// <summary>
	/// Places image i at column i%7 and row i/7 at half scale. Index 10 is row 1, column 3, at x =
	/// (3 - 3.5 + 0.5)*85 = 0 and y = (4 - 1)*85 = 255.
	/// </summary>
	public void UpdateOverview()
	{
		characterNameText.SetActive(false);
		buyButton.SetActive(false);
		continueButton.SetActive(false);
		shareButton.SetActive(true);
		lockedButton.SetActive(false);

		float scale = 0.5f;

		for(int i = 0; i < shopCharacters.Length; ++i)
		{
			int row = Mathf.FloorToInt((float)i/(float)charactersPerRow);
			shopCharacters[i].GetComponent<RectTransform>().localPosition = new Vector3(((i%charactersPerRow) - charactersPerRow/2f + (1f/2f)) * overviewPadding, (rowsHalf - row) * overviewPadding, 0);
			shopCharacters[i].GetComponent<RectTransform>().localScale = new Vector2(scale, scale);

			shopCharacters[i].GetComponent<ShopBallScript>().LockImage.transform.localScale = new Vector2(1.5f, 1.5f);
			shopCharacters[i].GetComponent<ShopBallScript>().LockImage.transform.localPosition = new Vector2(-20,20);

		}

	}

	public void InfoOnCurrentItem()
	{
		ItemInfo(true,selectedCharacter);
	}

	/// <summary>
	/// Closes the panel before buying, so itemInfoOn is cleared and the diamonds stop spawning.
	/// </summary>
	public void InfoBuy()
	{
		InfoClose();
		GameState.Instance.PurchaseCurrentItem();
	}

	public void InfoClose()
	{
		ItemInfo(false,-1);
	}

	/// <summary>
	/// Reparents every pool diamond while keeping its local layout, and sets whether it plays a
	/// sound.
	/// </summary>
	private void SetDiamondHolder(GameObject _holder, bool _playSound)
	{
		for(int i=0;i<uidiamondsCount;++i)
		{
			uidiamonds[i].transform.SetParent(_holder.transform, false);
			uidiamonds[i].GetComponent<UIDiamondScript>().playSound = _playSound;
		}
	}

	/// <summary>
	/// Creates the pool, inactive and under the info holder. A diamond gets the red sprite when
	/// Random.value exceeds 0.7, about 30% of the time. It also starts the spawn timer and sets the
	/// spawn area to 90% of the UIGame size.
	/// </summary>
	private void InitInfoDiamonds()
	{
		uidiamonds = new GameObject[uidiamondsCount];
		
		for(int i=0;i<uidiamondsCount;++i)
		{
			Sprite newSprite = Resources.Load<Sprite>(GameState.spritesPath + "diamond" + ((Random.value>0.7f)?"-red":string.Empty));
			uidiamonds[i] = Instantiate(Resources.Load(GameState.prefabsPath + "UIDiamond"), Vector3.zero, Quaternion.identity) as GameObject;
			uidiamonds[i].SetActive(false);
			uidiamonds[i].GetComponent<UIDiamondScript>().playSound = false;
			uidiamonds[i].transform.SetParent(infoUICharactersHolder.transform, false);
			uidiamonds[i].GetComponent<RectTransform>().sizeDelta = new Vector2(100 * (newSprite.bounds.size.x / newSprite.bounds.size.y), 100);
			uidiamonds[i].GetComponent<Image>().sprite = newSprite;
		}

		lastCharacterTime = Time.time;
		screenSize = GameState.Instance.UIGame.GetComponent<RectTransform>().sizeDelta * 0.9f;
		infoDiamondsInited = true;
	}

	/// <summary>
	/// Showing fills and opens the panel, hides the carousel and, through itemInfoOn, makes Update
	/// spawn diamonds and pulse the image. Hiding reverses this and sets the carousel info text to
	/// localised string 49.
	/// </summary>
	public void ItemInfo(bool _show, int _characterId)
	{
		if(_show)
		{
			itemInfoOn = true;

			
			Sprite newSprite = Resources.Load<Sprite>(GameState.spritesPath + "character" + characterIds[_characterId].ToString("D2"));	

			infocharacterImage.GetComponent<Image>().sprite = newSprite;
			infocharacterImage.GetComponent<RectTransform>().sizeDelta = new Vector2(100 * (newSprite.bounds.size.x / newSprite.bounds.size.y), 100);
			infocharacterImage.GetComponent<RectTransform>().localScale = new Vector2(selectedScale, selectedScale);
			infocharacterImage.GetComponent<Image>().material = GameState.Instance.normalSkinSprite;
			infocharacterImage.GetComponent<Image>().color = Color.white;
			characterInfoText.GetComponent<Text>().text = string.Empty;
			infocharacterNameText.GetComponent<Text>().text = GameState.characterItems[characterIds[_characterId]].description;
			infocharacterText1.GetComponent<Text>().text = GameState.GetLocalisedString(50);
			infocharacterText2.GetComponent<Text>().text = GameState.GetLocalisedString(51);

			infoPanel.SetActive(true);
			characterHolder.SetActive(false);

			if(!infoDiamondsInited)InitInfoDiamonds();
			// Moves the pool back under the info holder with sound off; the purchase flash may
			// have moved it to the shop holder.
			SetDiamondHolder(infoUICharactersHolder, false);
		}
		else
		{
			infoPanel.SetActive(false);
			characterHolder.SetActive(true);
			characterInfoText.GetComponent<Text>().text = GameState.GetLocalisedString(49);
			
			itemInfoOn = false;
		}
	}
	


}
