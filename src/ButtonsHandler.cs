/*
 * Handles buttons on the game and level-complete screens: main menu, reopening the level, next
 * level, rating, achievements and the daily bonus view. Most actions play the button sound first,
 * and view changes are made by adding a handler to an event on the target object and then calling
 * its matching On method. Before changing level or leaving, StopBombCountIncrease halts any bomb
 * count-up in BombButtonScript and keeps its pending bombs.
 */
using UnityEngine;
using System.Collections;

public class ButtonsHandler : MonoBehaviour {
	
	public GameController gameController;
	public LevelCompleteScript levelCompleteScript;
	public DailyBonusScript dailyBonusView;

	
	public void GoMainMenu()
	{
		MusicManager.instance.PlayButtonSound();
		StartCoroutine(StopBombCountIncrease());
		StartCoroutine(LoadMainMenu(false));
		AdmobAd.Instance().HideBannerAd();		
	}
	
	public void GoBack()
	{
		MusicManager.instance.PlayButtonSound();
		StartCoroutine(LoadMainMenu(true));
		AdmobAd.Instance().HideBannerAd();		
	}
	
	IEnumerator LoadMainMenu(bool isfadeOut)
	{		
		yield return new WaitForSeconds(0.1f);
		
		AdmobAd.Instance().HideBannerAd();
		ButtonScript.operation = Application.LoadLevelAsync("MainMenu");
		ButtonScript.operation.allowSceneActivation = true;
	}
	
	public void OpenGame()
	{
		MusicManager.instance.PlayButtonSound();
		StartCoroutine(StopBombCountIncrease());
		
		PlayerPrefs.SetInt("TutorialOn", 0);
		PlayerPrefs.Save();
		
		levelCompleteScript.CloseLevelCompleteView();
		gameController.CreateLevel(true);		
		gameController.tutorialClose += gameController.DisableBackgroundButtons;
		gameController.OntutorialClose(false);
	}
	
	public void Rate()
	{
		MusicManager.instance.PlayButtonSound();
		Application.OpenURL("market://details?id=com.calrorio.bestdots");
	}
	
	public void GameCenter()
	{
		MusicManager.instance.PlayButtonSound();
		
		// Without a signed-in user, login is started and handlers chain login, achievement loading
		// and display; FailedGameCenter records 1 on login failure and 0 once achievements load.
		if(!GoogleGPGS.Instance().IsUserLoggedIn())
		{
			
			GoogleGPGS.Instance().Login();
			GoogleGPGSAgent.OnUserLoggedIn += delegate()
			{
				GoogleGPGS.Instance().LoadAchievements(true);
			};
			GoogleGPGSAgent.OnAchievementsLoaded += delegate(System.Collections.Generic.List<GoogleAchievementInfo> achievements)
			{
				GoogleGPGS.Instance().ShowAchievements();
				PlayerPrefs.SetInt("FailedGameCenter", 0);
				PlayerPrefs.Save();
			};
			GoogleGPGSAgent.OnUserFailedToLogIn += delegate(string error)
			{
				PlayerPrefs.SetInt("FailedGameCenter", 1);
				PlayerPrefs.Save();
			};
		}
		else
		{
			GoogleGPGS.Instance().LoadAchievements(true);
			GoogleGPGSAgent.OnAchievementsLoaded += delegate(System.Collections.Generic.List<GoogleAchievementInfo> achievements)
			{
				GoogleGPGS.Instance().ShowAchievements();
				PlayerPrefs.SetInt("FailedGameCenter", 0);
				PlayerPrefs.Save();
			};
		}
		
	}
	
	public void OpenDailyBonusView()
	{
		MusicManager.instance.PlayButtonSound();
		
		dailyBonusView.FireOpenView += dailyBonusView.OpenView;
		dailyBonusView.OnOpenView();
	}
	
	public void CloseDailyBonusView()
	{		
		MusicManager.instance.PlayButtonSound();
		
		dailyBonusView.FireCloseView += dailyBonusView.CloseView;
		dailyBonusView.OnCloseView();
	}
	
	public void OpenNextLevel()
	{
		MusicManager.instance.PlayButtonSound();		
		StartCoroutine(StopBombCountIncrease());
		
		levelCompleteScript.CloseLevelCompleteView();
		// Mirrors ButtonScript: reaching level 4 with bombs stored sets tutorial step 5, which the
		// bomb button's first click advances.
		++GameController.selectedLevel;
		
		int bombCount = PlayerPrefs.GetInt("BombCount");
		
		if(GameController.selectedLevel == 4 && bombCount > 0)
		{
			PlayerPrefs.SetInt("TutorialOn", 5);
			PlayerPrefs.Save();
		}
		
		gameController.tutorialClose += gameController.DisableBackgroundButtons;
		gameController.OntutorialClose(false);
		
		gameController.loadLevel += gameController.CreateLevel;
		gameController.OnloadLevel(false);
	}
	
	IEnumerator StopBombCountIncrease()
	{
		// Running ScaleBombCount loops see this flag and exit; bombs they had recorded in
		// remainingBombCount but not yet saved are added to the stored total here.
		BombButtonScript.stopIncrease = true;
		if(BombButtonScript.remainingBombCount > 0)
		{
			int totalCount = PlayerPrefs.GetInt("BombCount") + BombButtonScript.remainingBombCount;
			PlayerPrefs.SetInt("BombCount", totalCount);
			PlayerPrefs.Save();	
			BombButtonScript.remainingBombCount = 0;
		}
		
		// The 0.5 s hold outlasts the 0.15 s and 0.3 s waits in ScaleBombCount, so a running
		// count-up checks the flag while it is still set before it is cleared.
		yield return new WaitForSeconds(0.5f);
		BombButtonScript.stopIncrease = false;
	}
	
}
