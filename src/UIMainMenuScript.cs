/*
 * Keeps the main menu's diamond total and play-time label current every frame. It flashes the shop
 * and album buttons once a prize has been won and the matching GameState flag is set. OnEnable
 * puts both buttons back to white, so a flash never stays stuck on the dark colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenuScript : MonoBehaviour {

	public GameObject coinsText;
	public GameObject playTimeText;
	public GameObject albumButton;
	public GameObject shopButton;
	
	public GameObject leaderboardsButton;
	
	// Use this for initialization
	
	void Awake()
	{
		
	}
	
	void Start () {
		coinsText.GetComponent<Text>().text = GameState.Instance.totalCoins.ToString();
		playTimeText.GetComponent<Text>().text = string.Empty;
		leaderboardsButton.SetActive(true);
	}
	
	void OnEnable()
	{
		coinsText.GetComponent<Text>().text = GameState.Instance.totalCoins.ToString();
		
		shopButton.GetComponent<Image>().color = Color.white;
		albumButton.GetComponent<Image>().color = Color.white;
	}
	
	// Update is called once per frame
	void Update ()
	{
		float f = GameState.Instance.totalPlayTime;
		coinsText.GetComponent<Text>().text = GameState.Instance.totalCoins.ToString();
		// Splits totalPlayTime seconds into hours, minutes and seconds: 3725 gives 1,
		// floor(125/60)=2 and 5, shown as 01:02:05 after localised string 6.
		playTimeText.GetComponent<Text>().text = string.Format(GameState.GetLocalisedString(6) + " {0:00}:{1:00}:{2:00}", 
		                                                       Mathf.Floor (f / 3600), Mathf.Floor ((f - Mathf.Floor (f / 3600) * 3600) / 60), Mathf.Floor (f % 60));
		
		if (!GameState.Instance.firstWinPrize && GameState.Instance.firstShop)
		{
			// The floored value rises once every 2/3 s, so the button alternates between white and
			// dark pink at that interval.
			bool flash = (Mathf.FloorToInt(Time.time * 1.5f)) % 2 == 0;
			shopButton.GetComponent<Image>().color = flash ? Color.white : GameState.buttonPinkDarkColor;
		}
		
		if (!GameState.Instance.firstWinPrize && GameState.Instance.newEnvUnlocked)
		{
			bool flash = (Mathf.FloorToInt(Time.time * 1.5f)) % 2 == 0;
			albumButton.GetComponent<Image>().color = flash ? Color.white : GameState.buttonPinkDarkColor;
		}
	}
}
