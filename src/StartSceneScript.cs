/*
 * Boots the game from the splash scene. It caps the frame rate, scales the splash to the screen,
 * sets the localization language from the system language and asks the SDK manager to check its
 * configuration. On the very first run it seeds the saved defaults, and after half a second it
 * loads the main menu.
 */
using UnityEngine;
using System.Collections;

public class StartSceneScript : MonoBehaviour
{
		
		public GameObject splashScreen;

		// Use this for initialization
		void Start ()
		{
			Application.targetFrameRate = 25;
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			// Scales the splash by the aspect ratio relative to 9:16 portrait. A 3:4 screen
			// (aspect 0.75) enlarges x and y by 0.75 / 0.5625 ≈ 1.33, and z is unchanged.
			splashScreen.transform.localScale=new Vector3(splashScreen.transform.localScale.x*(Camera.main.aspect/.5625f),splashScreen.transform.localScale.y*(Camera.main.aspect/.5625f),splashScreen.transform.localScale.z);
			StartCoroutine (ShowCompanyLogo ());
			Localization.language = Application.systemLanguage.ToString();
			SDKAPiManager.manager.CheckConfig();
			
	}
	
		

		private IEnumerator ShowCompanyLogo ()
		{
			// DailyBonusDay is the first-run marker. Once it exists, none of these defaults,
			// including the 15 starting bombs, are written again.
			if (!PlayerPrefs.HasKey ("DailyBonusDay")) {
				PlayerPrefs.SetInt ("DailyBonusDay", 0);
				PlayerPrefs.Save ();
			
				// The start time is stored as a string of UTC ticks because PlayerPrefs has no
				// 64-bit integer type.
				PlayerPrefs.SetString ("LastDayOpened", System.DateTime.UtcNow.Ticks.ToString ());
				PlayerPrefs.Save ();
			
				PlayerPrefs.SetInt ("ExpiredDayCount", -1);
				PlayerPrefs.Save ();
				PlayerPrefs.SetInt ("BombCount", 15);
				PlayerPrefs.Save ();
				PlayerPrefs.SetInt ("FailedPassCount", 0);
				PlayerPrefs.Save ();
			
			}
			yield return new WaitForSeconds (0.5f);
			Application.LoadLevel ("MainMenu");
		}

}
