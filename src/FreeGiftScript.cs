/*
 * Runs the free-gift screen. Each enable resets it to a closed, locked suitcase, hides the rewards
 * and fetches the gift value from GameState. The first click release after a press starts
 * OpenGift. OpenGift opens both locks with sounds and flashes the screen. It then credits the
 * coins, starts GameState's coin-counter animation and schedules the next gift on the unbiased
 * clock. Finally it shows the wait time and the continue button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FreeGiftScript : MonoBehaviour {

	public GameObject continueButton;


	public GameObject suitcaseOpened;
	public GameObject suitcaseOpenedFront;
	public GameObject suitcaseClosed;

	public GameObject suitcaseLock1;
	public GameObject suitcaseLock2;


	public bool touchDown;
	public bool giftTouched;

	public GameObject coinsWrapper;
	public GameObject coinsText;

	public GameObject flashPanel;

	public GameObject nextGiftText;

	public GameObject UICoinsHolder;

	int giftValue;

	
	void Start () {
		Init ();

	}

	void OnEnable ()
	{
		Init ();
	}
	/// <summary>
	/// Runs from both Start and OnEnable, so every showing starts closed. The gift value is fixed
	/// here, before any click, and is the value shown and later credited.
	/// </summary>
	void Init () {
		continueButton.SetActive(false);
		nextGiftText.SetActive(false);
		flashPanel.SetActive(false);
		flashPanel.GetComponent<Image>().color = Color.white;

		suitcaseOpened.SetActive (false);
		suitcaseOpenedFront.SetActive (false);
		suitcaseClosed.SetActive (true);

		suitcaseLock1.GetComponent<Image>().sprite = Resources.Load<Sprite>(GameState.spritesPath + "suitcase-lock-closed" )as Sprite;
		suitcaseLock1.SetActive (true);
		suitcaseLock2.GetComponent<Image>().sprite = Resources.Load<Sprite>(GameState.spritesPath + "suitcase-lock-closed" )as Sprite;
		suitcaseLock2.SetActive (true);

		touchDown = false;
		giftTouched = false;

		coinsWrapper.SetActive(false);

		giftValue = GameState.Instance.GetFreeGiftValue();

		coinsText.GetComponent<Text>().text = giftValue.ToString();


	}
	
	void Update () {
		
		if (Input.GetMouseButtonDown(0))
		{
			touchDown = true;
		}

		// The press must happen while this screen is enabled. A release left over from a press on
		// the previous screen is ignored. giftTouched allows one opening per enable.
		if (Input.GetMouseButtonUp(0) && touchDown && !giftTouched) 
		{
			giftTouched = true;
			StartCoroutine (OpenGift ());
		}
	}

	IEnumerator OpenGift()
	{

		float giftStartTime = Time.time;
		float giftFlashTime = 0.3f;

		Vector2 giftScale = suitcaseClosed.transform.localScale;

		yield return new WaitForSeconds (0.15f);

		GameState.Instance.PlayClipAtPoint((Resources.Load(GameState.sfxPath + "suitcase-lock-1") as AudioClip), transform.position, 1, 1f);
		suitcaseLock1.GetComponent<Image>().sprite = Resources.Load<Sprite>(GameState.spritesPath + "suitcase-lock-open" )as Sprite;

		yield return new WaitForSeconds (0.5f);

		GameState.Instance.PlayClipAtPoint((Resources.Load(GameState.sfxPath + "suitcase-lock-2") as AudioClip), transform.position, 1, 1f);
		suitcaseLock2.GetComponent<Image>().sprite = Resources.Load<Sprite>(GameState.spritesPath + "suitcase-lock-open" )as Sprite;

		yield return new WaitForSeconds (0.5f);

		GameState.Instance.PlayClipAtPoint((Resources.Load(GameState.sfxPath + "suitcase-open") as AudioClip), transform.position, 1, 0.5f);



		yield return new WaitForSeconds (0.1f);

		flashPanel.SetActive(true);


		suitcaseClosed.SetActive (false);
		suitcaseClosed.transform.localScale = giftScale;

		// Credited only after the open sound and delays, so leaving the screen earlier stops the
		// coroutine before any coins are added.
		GameState.Instance.totalCoins += giftValue;
		GameState.Instance.firstFreeGift = false;

		coinsWrapper.SetActive(true);
		suitcaseOpened.SetActive (true);

		suitcaseOpenedFront.SetActive (true);

		// The iterator is stored in GameState's field and then started on this component, so it
		// stops if this object is deactivated.
		GameState.Instance.earnCoinsCoroutine = GameState.Instance.EarnCoins(UICoinsHolder.transform, 0);
		StartCoroutine(GameState.Instance.earnCoinsCoroutine);

		giftStartTime = Time.time;

		while (Time.time - giftStartTime <= giftFlashTime)
		{
			
			// Alpha goes from 1 toward 0 over giftFlashTime. Afterwards the panel is hidden, so
			// its last partial alpha never stays on screen.
			float alpha = 1f - GameState.QuadEaseIn(Time.time - giftStartTime, 0, 1f, giftFlashTime);
			
			flashPanel.GetComponent<Image>().color = new Color(1,1,1,alpha);
			
			yield return null;
		}
		flashPanel.SetActive(false);

		GameState.Instance.totalGiftsClaimed++;

		float nextGiftMinutes = GameState.Instance.GetNextFreeGiftTime ();

		// The next gift time is measured from the moment the gift is claimed, not from when the
		// screen opened.
		GameState.Instance.unbiasedTimerEndTimestamp = UnbiasedTime.Instance.Now().AddMinutes(nextGiftMinutes); 

		
		// Adding a minute makes up for truncation. With a 90-minute wait, the remaining time is
		// about 91 minutes, or just under if the clock moved between the two Now calls. That shows
		// as 1:30 rather than 1:29.
		System.TimeSpan unbiasedRemaining = GameState.Instance.unbiasedTimerEndTimestamp - UnbiasedTime.Instance.Now().AddMinutes(-1);

		string unbiasedFormatted = string.Format("{0}:{1:D2}", unbiasedRemaining.Hours, unbiasedRemaining.Minutes);

		nextGiftText.GetComponent<Text> ().text = GameState.GetLocalisedString (21) + " " + unbiasedFormatted; 

		nextGiftText.SetActive(true);


		continueButton.SetActive(true);




	}
}
