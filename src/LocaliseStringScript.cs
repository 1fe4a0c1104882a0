using UnityEngine;
using UnityEngine.UI;

//This script automatically changes text object's text to a localised strings from languageFile
//Simply assign stringId like 26

public class LocaliseStringScript : MonoBehaviour {
	public int stringId;


	// Use this for initialization
	void Start () {
		GetComponent<Text>().text = GameState.GetLocalisedString(stringId);
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable ()
	{
		GetComponent<Text>().text = GameState.GetLocalisedString(stringId);
	}
	
}
