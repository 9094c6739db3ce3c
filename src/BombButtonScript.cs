/*
 * Runs the bomb button and its count label: a click toggles bomb mode, which drives the button's
 * Scale animation, its looping sound and GameController.bombActivated, while a coroutine ticks the
 * label up toward a new stored total. The static flags are shared with ButtonsHandler, which
 * raises stopIncrease to end a count-up early.
 */
using UnityEngine;
using System.Collections;

public class BombButtonScript : MonoBehaviour {
	
	public GameController gameController;
	public UILabel bombCount;
	
	private bool scaleStarted;
	
	private bool scaleBombCountStart;
	
	private Animator bombCountScale;
	
	private int lastFrameClicked = -1;
	
	private Animator bombScale;
	
	public static int remainingBombCount = 0;
	
	public static bool stopIncrease;
	
	public static bool inactiveClick;
	
	public event ChangeBombCountHandler FireChangeBombCount;
	
	private void Scale()
	{
		bombScale = gameObject.GetComponent<Animator> ();
		int isOnScaleHash = Animator.StringToHash ("Scale");
		bombScale.SetBool(isOnScaleHash, scaleStarted);
		
		if(scaleStarted && MusicManager.instance.isSoundEnabled)
		{
			audio.Play ();
		}
		else
		{
			audio.Stop();
		}
		
	}
	
	public void StopScaling()
	{
		scaleStarted = false;
		Scale();
	}
	
	public void OnFireChangeBombCount(int count)
	{
		if(FireChangeBombCount != null)
        {
			FireChangeBombCount(count);
			// ChangeBombCount is removed after firing, so a caller must subscribe it again before
			// each fire.
			FireChangeBombCount -= ChangeBombCount;
		}
	}
	
	public delegate void ChangeBombCountHandler(int count);
	
	public void ChangeBombCount(int count)
	{
		scaleBombCountStart = true;
		StartCoroutine(ScaleBombCount(count));
	}
	
	public IEnumerator ScaleBombCount(int count)
	{
		// Normally shouldn't be inactive here, it is for safety assurance.
		while(inactiveClick)
		{
			// While another count-up holds inactiveClick, this polls every 0.15 s; the first
			// waiter records its count in remainingBombCount, which ButtonsHandler adds to the
			// stored total if the count-up is stopped.
			if(remainingBombCount == 0)
			{
				remainingBombCount = count;
			}
			
			if(stopIncrease)
			{
				inactiveClick = false;
				yield break;
			}			
			yield return new WaitForSeconds(0.15f);
		}
		
		if(stopIncrease)
		{
			yield break;
		}
		
		// Read before saving, so the label counts up from the old total: with 3 stored and a count
		// of 2, 5 is saved at once, then the label shows 4 and 5, 0.3 s apart.
		int currentBombCount = PlayerPrefs.GetInt("BombCount");
		inactiveClick = true;
		if(remainingBombCount == 0)
		{
			int totalCount = PlayerPrefs.GetInt("BombCount") + count;
			PlayerPrefs.SetInt("BombCount", totalCount);
			PlayerPrefs.Save();			
		}
		
		for(int i = 0; i < count; ++i)
		{
			if(stopIncrease)
			{
				inactiveClick = false;
				yield break;
			}
			
			++currentBombCount;
			bombCount.text = currentBombCount.ToString();		
			MusicManager.instance.PlayBombIncrease();
			yield return new WaitForSeconds(0.3f);
		}
		inactiveClick = false;
		remainingBombCount = 0;
	}
	
	public void StopScaleBombCount()
	{
		scaleBombCountStart = false;
		int isOnScaleHash = Animator.StringToHash ("Scale");
		bombCountScale = bombCount.GetComponent<Animator> ();
		bombCountScale.SetBool (isOnScaleHash, scaleBombCountStart);
	}
	
	public void OnClick()
	{	
		if(PlayerPrefs.GetInt("BombCount", 0) == 0 || inactiveClick)
		{
			return;
		}
		
		int currentFrame = Time.frameCount;		
		// The Time.frameCount check drops a second OnClick in the same frame, so one tap cannot
		// toggle bomb mode twice.
		if(currentFrame != lastFrameClicked)
		{
			int tutorial = PlayerPrefs.GetInt("TutorialOn",0);
			if(tutorial == 5)
			{
				PlayerPrefs.SetInt("TutorialOn",6);
				PlayerPrefs.Save();
				
				gameController.loadTutorial += gameController.OverRideLevelFiveStepTwo;
				gameController.OnloadTutorial();
			}
			
			scaleStarted = !scaleStarted;
			Scale ();
			lastFrameClicked = currentFrame;
			GameController.bombActivated = scaleStarted;
		}
	}
}
