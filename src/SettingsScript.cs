/*
 * Runs the settings menu. It switches between the main, language and credits panels. It flips the
 * sound and replay-recording flags with matching sprites and dimmed button colours. It passes
 * language changes, purchase restore and the feed view on to other code. The record-related
 * buttons follow GameState.Instance.canRecord, checked in Awake, in OnEnable and about once per
 * second in Update.
 */
using UnityEngine;

public class SettingsScript : MonoBehaviour {
	
	public GameObject UIMain;
	public GameObject UILanguage;
	public GameObject UICredits;
	public GameObject SoundButton;
	public GameObject ReplayButton;
	public GameObject EveryplayButton;
	public GameObject SoundImage;
	public GameObject ReplayImage;
	public GameObject purchasePanel;
	
	public GameObject RestoreIAPStatusText;
	public GameObject versionText;
	/// <summary>
	/// Unscaled time keeps the once-per-second recheck running even when Time.timeScale is 0.
	/// </summary>
	private float lastCheckTime;
	void Awake () {
		ReplayButton.SetActive(GameState.Instance.canRecord);
		EveryplayButton.SetActive(GameState.Instance.canRecord);
		lastCheckTime = Time.unscaledTime;
	}
	void Start () {
		
		// Start syncs both toggle sprites and button colours with the stored flags, then shows
		// only the main panel.
		SoundImage.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(GameState.spritesPath+(GameState.soundOn?"button-sfx-on":"button-sfx-off"));
		SetButtonColor(SoundButton, GameState.soundOn);
		ReplayImage.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(GameState.spritesPath+(GameState.Instance.recordingOn?"button-replay-on":"button-replay-off"));
		SetButtonColor(ReplayButton, GameState.Instance.recordingOn);
		RestoreIAPStatusText.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		UILanguage.SetActive(false);
		UICredits.SetActive(false);
		UIMain.SetActive(true);
		versionText.GetComponent<UnityEngine.UI.Text>().text = GameState.versionNumber;
	}
	
	/// <summary>
	/// Runs on every activation, so reopening the menu hides the purchase panel, clears old restore
	/// status and refreshes the record buttons.
	/// </summary>
	void OnEnable() {
		PurchasePanel(false);
		RestoreIAPStatusText.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		ReplayButton.SetActive(GameState.Instance.canRecord);
		EveryplayButton.SetActive(GameState.Instance.canRecord);

	}
	
	public void PurchasePanel(bool _on) {
		purchasePanel.SetActive(_on);
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.unscaledTime - lastCheckTime > 1f) {
			ReplayButton.SetActive(GameState.Instance.canRecord);
			EveryplayButton.SetActive(GameState.Instance.canRecord);
			lastCheckTime = Time.unscaledTime;
		}
	}
	
	public void ShowEveryplay() {
		Everyplay.ShowWithPath("/feed/game");
	}
	
	/// <summary>
	/// Stores the new language id, then rebuilds the localised strings, shop, character and
	/// environment names so they use it, and returns to the main panel.
	/// </summary>
	public void ChangeLanguage(int _languageId) {
		GameState.currentGameLanguage = _languageId;
		GameState.Instance.InitLocalisationStrings();
		GameState.Instance.InitShopNames();
		GameState.Instance.InitCharacterNames();
		GameState.Instance.InitEnvNames();
		Language(false);
	}
	
	/// <summary>
	/// Showing or hiding the language panel always swaps it with the main panel and clears the
	/// restore status text; Credits works the same way.
	/// </summary>
	public void Language(bool _show) {
		if (_show) {
			UILanguage.SetActive(true);
			UIMain.SetActive(false);
			RestoreIAPStatusText.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		} else {
			UILanguage.SetActive(false);
			UIMain.SetActive(true);
			RestoreIAPStatusText.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		}		
	}
	
	public void RestoreIAP() {
		GameState.Instance.RestorePurchases();
	}
	
	public void Sound() {
		GameState.soundOn = !GameState.soundOn;
		SoundImage.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(GameState.spritesPath+(GameState.soundOn?"button-sfx-on":"button-sfx-off"));
		SetButtonColor(SoundButton, GameState.soundOn);
	}
	
	public void RecordReplay() {
		GameState.Instance.recordingOn = !GameState.Instance.recordingOn;
		ReplayImage.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(GameState.spritesPath+(GameState.Instance.recordingOn?"button-replay-on":"button-replay-off"));
		SetButtonColor(ReplayButton, GameState.Instance.recordingOn);
	}

	public void Credits(bool _show) {
		if (_show) {
			UICredits.SetActive(true);
			UIMain.SetActive(false);
			RestoreIAPStatusText.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		} else {
			UICredits.SetActive(false);
			UIMain.SetActive(true);
			RestoreIAPStatusText.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		}		
	}

	/// <summary>
	/// ColorBlock is a struct, so it is copied, changed and assigned back. A disabled toggle uses
	/// mid grey for both its normal and highlighted colours.
	/// </summary>
	private void SetButtonColor(GameObject _button, bool _enabled) {
		UnityEngine.UI.ColorBlock colors;
		colors = _button.GetComponent<UnityEngine.UI.Button>().colors;
		colors.normalColor = (_enabled?Color.white : new Color(0.5f,0.5f,0.5f,1));
		colors.highlightedColor = (_enabled?Color.white : new Color(0.5f,0.5f,0.5f,1));
		_button.GetComponent<UnityEngine.UI.Button>().colors = colors;
	}
	
	/// <summary>
	/// Opens a fixed external web page in the system browser.
	/// </summary>
	public void BradetoButton() {
	  Application.OpenURL("http://www.twitter.com/bradeto");  
		
	}
}
