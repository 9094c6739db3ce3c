using UnityEngine;
using System.Collections;

/// <summary>
/// The view shown when a level ends: completed, failed, or the last level finished.
/// </summary>
public class LevelCompleteScript : MonoBehaviour {
	
	public delegate void ShowAdHandler(int levelNumber);
	public event ShowAdHandler ShowAd;
	
	public GameState gameState;
	
	public UILabel levelLabel;
	
	public GameObject nextButton;
	
	// Only a completed level offers the next one. ShowAd is raised once the view is up.
	public void LoadView(Vector3 location, int level)
	{
		gameObject.transform.localPosition = location;
		levelLabel.text = Localization.Get("Level") + " " + level.ToString();
		nextButton.SetActive(gameState == GameState.LevelComplete);
		gameObject.SetActive(true);
		
		if(ShowAd != null)
		{
			ShowAd(level);
		}
	}
	
	public void CloseLevelCompleteView()
	{
		gameObject.SetActive(false);
	}
}
