/*
 * Each time this component is enabled, it hides the clean-shot, diamond counter, fever, last-shot
 * and wind banner objects held by GameState.Instance, so none stays visible from an earlier
 * showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameScript : MonoBehaviour {

	public GameObject coinsText;
	public GameObject windIcon;
	public GameObject windBarLeft;
	public GameObject windBarRight;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnEnable()
	{
		GameState.Instance.cleanShotBg.SetActive(false);
		GameState.Instance.cleanShotText.SetActive(false);
		GameState.Instance.DiamondWrapper.SetActive(false);
		GameState.Instance.FeverBg.SetActive(false);
		GameState.Instance.FeverText.SetActive(false);
		GameState.Instance.LastShotBg.SetActive(false);
		GameState.Instance.LastShotText.SetActive(false);
		GameState.Instance.WindBg.SetActive(false);
		GameState.Instance.WindText.SetActive(false);
		GameState.Instance.WindArrows.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
