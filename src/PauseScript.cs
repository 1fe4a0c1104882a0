/*
 * Drives the pause panel. OnEnable shows the menu buttons and the coin total; Resume hides them
 * and starts a countdown. Update shows the digits, clicks on each change, then clears the pause,
 * restores the time scale and game buttons, resumes a paused recording and deactivates the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseScript : MonoBehaviour {
	public GameObject HomeButton;
	public GameObject ShareButton;
	public GameObject ResumeButton;
	public GameObject Logo;
	public GameObject PausedText;

	bool resume;

	float resumeStart;
	int resumeDigit;

	float resumeCount = 2.0f;

	// Use this for initialization
	void Start () {
		resume = false;




		resumeStart = Time.time;
	}

	void OnEnable()
	{
		resume = false;
		HomeButton.SetActive (true);
		ResumeButton.SetActive (true);
		ShareButton.SetActive (true);
		Logo.SetActive (true);

		PausedText.GetComponent<Text>().text = GameState.GetLocalisedString(12);

		// With resumeCount at 2 this matches the first digit shown, so the countdown does not
		// click on its opening number.
		resumeDigit = Mathf.FloorToInt (resumeCount);

		GameState.Instance.DiamondText.GetComponent<Text>().text = GameState.Instance.totalCoins.ToString();
		GameState.Instance.DiamondWrapper.SetActive (true);

	}



	void Update () {
		if (resume)
		{


			// Unscaled time is used because the game's time scale is 0 while paused.
			if (Time.unscaledTime-resumeStart <= resumeCount)
			{
				// For resumeCount 2: elapsed 0.5 shows 2, elapsed 1.3 shows 1, and exactly 2.0
				// shows 0. With resumeCount 0, any elapsed time above 0 resumes at once.
				int digit =  Mathf.CeilToInt(resumeCount - Mathf.FloorToInt(Time.unscaledTime-resumeStart));

				PausedText.GetComponent<Text>().text = digit.ToString();
				if (resumeDigit!=digit)
				{
					GameState.Instance.PlayClipAtPoint (Resources.Load (GameState.sfxPath + "button-up") as AudioClip, this.transform.position, 1f, 1f);
					resumeDigit = digit;
				}
				
			}
			else
			{
				resume = false;

				GameState.Instance.pauseOn = false;
				// The camera holds the time scale at 0 while pauseOn is set, so both are restored
				// together.
				Time.timeScale = GameState.Instance.savedTimeScale;

				GameState.Instance.GameOverPanel.SetActive (false);
				GameState.Instance.pauseButton.SetActive(true);
				GameState.Instance.pauseButtonText.GetComponent<Text>().text = "II";
				// Before the level has started and without a first-win prize, only the ball button
				// is offered.
				if ((!GameState.Instance.player.levelStarted)&&(!GameState.Instance.firstWinPrize))
				{
					GameState.Instance.player.BallButton.SetActive(true);
					GameState.Instance.player.CharacterButton.SetActive(false);
					GameState.Instance.player.AlbumButton.SetActive(false);
				}

				if ((GameState.Instance.canRecord)&&(GameState.Instance.recordingOn)&&(Everyplay.IsPaused()))
				{
					Everyplay.ResumeRecording();
				}
				
				// Hiding the panel ends the countdown; the next OnEnable resets the buttons and
				// text.
				gameObject.SetActive (false);
			}
		}
	}
	
	public void Resume()
	{
		if (GameState.currentGameState == gameState.TimeTrialGame)
		{
			resumeCount = 2f;
		}
		else
		{
			resumeCount  = 0;
		}

		resume = true;
		resumeStart = Time.unscaledTime;

		HomeButton.SetActive (false);
		ResumeButton.SetActive (false);
		ShareButton.SetActive (false);
		Logo.SetActive(false);

		PausedText.GetComponent<Text>().text = string.Empty;

		GameState.Instance.DiamondWrapper.SetActive (false);
	}
}
