/*
 * A level-select button: after a click it waits 0.1 s, records the level and its tutorial step in
 * static state and PlayerPrefs, then loads the scene after the current one in build order.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ButtonScript : MonoBehaviour {
	
	public Text buttonLabel;
	public int levelIndex;
	
	public static bool clicked;
	
	public Image background;
	
	public bool disabled;
	
	public static AsyncOperation operation;
	// Use this for initialization
	void Start () {
		clicked = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnClick()
	{		
		// clicked is static, so once one button is pressed every level button ignores clicks until
		// Start resets the flag in a newly loaded scene.
		if(clicked || disabled)
		{
			return;
		}
		
		clicked = !clicked;
		MusicManager.instance.PlayButtonSound();
		StartCoroutine(LoadGameScene());
		AdmobAd.Instance().HideBannerAd();
	}
	
	IEnumerator LoadGameScene()
	{
		yield return new WaitForSeconds(0.1f);
		
		GameController.selectedLevel = levelIndex;
		if(GameController.selectedLevel == 0)
		{
			PlayerPrefs.SetInt("TutorialOn", 1);
			PlayerPrefs.Save();
		}
		else
		{
			PlayerPrefs.SetInt("TutorialOn", 0);
			PlayerPrefs.Save();
		}
		
		int bombCount = PlayerPrefs.GetInt("BombCount");
		
		if(GameController.selectedLevel == 4 && bombCount > 0)
		{
			PlayerPrefs.SetInt("TutorialOn", 5);
			PlayerPrefs.Save();
		}
		
		ActivateGameScene();
	}
	
	void ActivateGameScene()
	{
		Application.LoadLevel(Application.loadedLevel + 1);
	}
}
