/*
 * Drives the in-game tutorial overlay: a sliding top message with a coloured badge, a bottom view,
 * a skip button and an animated hand. LoadLevelTutorialView and LoadFifthTutorialView set the
 * hand's path and levelIndex and show the overlay, and ShowMessage fills in the message. Update
 * then animates the hand and the panel each frame. The saved TutorialOn value chooses the bottom
 * view, whether the message slides in and whether hand positions are offset. SkipClick and timed
 * messages end a tutorial by hiding the overlay and raising the game controller's close event.
 */
using UnityEngine;
using System.Collections;
using AssemblyCSharp;

public class TutorialController : MonoBehaviour
{
	public UIRoot rootContaer;
	
	public GameObject transparentView;
	
	public GameObject bombButton;
	public UILabel bombText;
	
	private Vector3 tutorialTopMessagePosition = Vector3.zero;
	public GameController gameController;
	
	public GameObject tutorialTopPanel;
	public GameObject topMessagePanel;
	
	public GameObject tutorialTopBadge;
	
	public GameObject tutorialBottomView;
	public GameObject tutorialTopView;
	public GameObject tutorialBottomLargeView;
	
	private int bottomViewOriginalHeight = 0;
	

	
	
	public GameObject hand;
	public GameObject skipButton;
	public UILabel message;
	
	private bool showTutorialMessage = false;
	
	bool ended = false;
	bool showHand = false;
	public Vector3 startPosition;
	public Vector3 endPosition;
	int levelIndex;
	int secondTutorialIndex;
	private float speed = 1.5f;
	private float baseSpeed = 1.5f;
	bool forceShowMessage = false;
	
	
	public Vector3 secondPosition;
	public Vector3 thirdPosition;
	public Vector3 forthPosition;
	
	void Start(){
		float badgeHeight =  tutorialTopBadge.GetComponent<UITexture>().height;
		// Places the message panel at the top of the UI root, lowered by 80% of the badge height.
		topMessagePanel.transform.localPosition = new Vector3(topMessagePanel.transform.localPosition.x, (rootContaer.activeHeight/2) - (badgeHeight * 0.8f), topMessagePanel.transform.localPosition.z);
	}
	
	void Update ()
	{
		
		int tutorialOn =PlayerPrefs.GetInt("TutorialOn",0);
		if ((showTutorialMessage && (tutorialOn == 0 || tutorialOn == 5 ||tutorialOn ==6)) || forceShowMessage)
		{
			tutorialTopPanel.transform.localPosition = Vector3.Lerp(tutorialTopPanel.transform.localPosition,tutorialTopMessagePosition,Time.deltaTime * 10.0f);
			
			// Sliding stops once the panel is within 0.00001 units of its target. Clearing
			// forceShowMessage as well halts a forced slide.
			showTutorialMessage = (Vector3.Distance(tutorialTopMessagePosition,tutorialTopPanel.transform.localPosition) > 0.00001f);
			forceShowMessage = showTutorialMessage;
		}
		
		
		
		if (levelIndex == 1 && showHand)
		{
			hand.transform.position = Vector3.Lerp(hand.transform.position,endPosition,Time.deltaTime * speed);
			showHand = Vector3.Distance(endPosition,hand.transform.position) > 0.1f;
			
			if (showHand == false)
			{
				Vector3 tempVector = endPosition;
				endPosition = startPosition;
				startPosition = tempVector;
				showHand = true;
				// Level 1 ping-pongs between the two points. The outbound leg runs at the base
				// speed and each return leg runs at 7.
				speed = (ended) ? baseSpeed : 7.0f;
				ended = !ended;
			}
		}
		if (levelIndex == 5 && showHand)
		{
			// Level 5 walks start → second → third → forth → end, then returns to start and loops.
			// The speed rises from the set value to 2, 2.5 and 5, and resets to baseSpeed at the
			// end of each loop.
			switch (secondTutorialIndex) {
	
				case 0:
					hand.transform.position = Vector3.Lerp(hand.transform.position,secondPosition,Time.deltaTime * speed);
					if(Vector3.Distance(secondPosition,hand.transform.position) < 0.1f) secondTutorialIndex ++;

					break;
				
				case 1:
					hand.transform.position = Vector3.Lerp(hand.transform.position,thirdPosition,Time.deltaTime * speed);
					if(Vector3.Distance(thirdPosition,hand.transform.position) < 0.1f) secondTutorialIndex ++;
			
					break;
				
				case 2:
				speed = 2.0f;
					hand.transform.position = Vector3.Lerp(hand.transform.position,forthPosition,Time.deltaTime * speed);
					if(Vector3.Distance(forthPosition,hand.transform.position) < 0.1f) secondTutorialIndex ++;
			
					break;
				case 3:
				speed = 2.5f;
					hand.transform.position = Vector3.Lerp(hand.transform.position,endPosition,Time.deltaTime * speed);
					showHand = Vector3.Distance(endPosition,hand.transform.position) > 0.1f;
				if (showHand == false)
				   {
					secondTutorialIndex ++;
					showHand = true;
				   }
					break;
				case 4:
				speed = 5.0f;
					hand.transform.position = Vector3.Lerp(hand.transform.position,startPosition,Time.deltaTime * speed);
					showHand = Vector3.Distance(startPosition,hand.transform.position) > 0.1f;
				if (showHand == false)
				{
					secondTutorialIndex = 0;
					showHand = true;
					speed = baseSpeed;
				}
				break;
			}
			
		}
		
	}
	
	public void SkipClick()
	{
		MusicManager.instance.PlayButtonSound();
		bombButton.GetComponent<BombButtonScript>().StopScaling();
		bombButton.GetComponent<UITexture>().depth = 0;
		bombText.depth = 1;
		GameController.bombActivated = false;
		// Passing false deactivates the overlay, the panel and the hand. The close handler is
		// subscribed right before the event is raised.
		HideTutorial(false);
		PlayerPrefs.SetInt("TutorialOn",0);
		PlayerPrefs.Save();
		gameController.tutorialClose += gameController.DisableBackgroundButtons;
		gameController.OntutorialClose(false);
	}
	
	public void LoadLevelTutorialView (Vector3 startPosition,Vector3 endPosition,Badge badge, string message,float speed) {
		int tutorialOn =PlayerPrefs.GetInt("TutorialOn",0);
		ended = false;
		if(tutorialOn !=5 ){
		// Positions are shifted by half the hand's rendered size on x and y, except when
		// TutorialOn is 5.
		startPosition.x += hand.renderer.bounds.size.x / 2;
		startPosition.y += hand.renderer.bounds.size.y / 2;
		endPosition.x += hand.renderer.bounds.size.x / 2;
		endPosition.y += hand.renderer.bounds.size.y / 2;
		}
		this.speed = speed;
		baseSpeed = speed;
		// TutorialOn values 1, 2, 6 and 7 use the large bottom view, and all other values use the
		// small one.
		if(tutorialOn == 1 || tutorialOn ==2 || tutorialOn==6 || tutorialOn ==7)
		{
		tutorialBottomView.SetActive(false);
		tutorialBottomLargeView.SetActive(true);
		}
		else {
			tutorialBottomView.SetActive(true);
			tutorialBottomLargeView.SetActive(false);
		}
		this.startPosition = startPosition;
		this.endPosition = endPosition;
		levelIndex = 1;
		// HideTutorial(true) shows the overlay, so it runs only when the overlay is not already
		// active.
		if(!this.gameObject.activeSelf) HideTutorial(true);
		if(tutorialOn ==0 || tutorialOn == 5 ){//first tutorial
			StartCoroutine(ShowMessage(badge,message,0,true));
		}
		else {
		
		StartCoroutine(ShowMessage(badge,message,0,false));
		}
		hand.transform.position = startPosition;
	
	}
	public void LoadFifthTutorialView(Vector3 startPosition,Vector3 secondPosition,Vector3 thirdPosition,Vector3 forthPosition,Vector3 endPosition,string message){
		startPosition.x += hand.renderer.bounds.size.x / 2;
		startPosition.y += hand.renderer.bounds.size.y / 2;
		secondPosition.x += hand.renderer.bounds.size.x / 2;
		secondPosition.y += hand.renderer.bounds.size.y / 2;
		thirdPosition.x += hand.renderer.bounds.size.x / 2;
		thirdPosition.y += hand.renderer.bounds.size.y / 2;
		forthPosition.x += hand.renderer.bounds.size.x / 2;
		forthPosition.y += hand.renderer.bounds.size.y / 2;
		endPosition.x += hand.renderer.bounds.size.x / 2;
		endPosition.y += hand.renderer.bounds.size.y / 2;
		this.startPosition = startPosition;
		this.secondPosition = secondPosition;
		this.thirdPosition = thirdPosition;
		this.forthPosition = forthPosition;
		this.endPosition = endPosition;
		speed = 4.0f;
		baseSpeed = speed;
		levelIndex = 5;
		// This overlay is always shown, and its message never slides in.
		HideTutorial(true);

		StartCoroutine(ShowMessage(Badge.Yellow,message,0,false));
		hand.transform.position = startPosition;
		
	}
	
	public IEnumerator ShowMessage(Badge messageColor,string message,float timer = 0,bool moveTopMessage = true,bool showHand = true,bool showSkipButton = true)
	{
		if (moveTopMessage)
		{
			// The panel's current position becomes the slide target, and the panel is moved one
			// badge width to the left so that Update slides it back in.
			tutorialTopMessagePosition = tutorialTopPanel.transform.localPosition;
			tutorialTopPanel.transform.localPosition = new Vector3(tutorialTopPanel.transform.localPosition.x - tutorialTopBadge.GetComponent<UITexture>().width,tutorialTopPanel.transform.localPosition.y,tutorialTopPanel.transform.localPosition.z);
			showTutorialMessage = true;
			
			this.gameObject.SetActive(true);
			forceShowMessage = showTutorialMessage;
		}
		else
		{
			transparentView.SetActive(true);
		}
		
		this.message.text = message;
		tutorialTopBadge.GetComponent<UITexture>().mainTexture = BadgeController.GetTextureByBadge(messageColor);
		
		hand.SetActive(showHand);
		skipButton.SetActive(showSkipButton);
		
	
		// A positive timer hides the tutorial after that many seconds and raises the close event.
		// With a timer of zero the message stays until the player skips.
		if (timer>0) {
			tutorialTopPanel.SetActive(true);
			yield return new WaitForSeconds (timer);
			HideTutorial(false);
			gameController.tutorialClose += gameController.DisableBackgroundButtons;
			gameController.OntutorialClose(false);
		}
		else {
			tutorialTopPanel.SetActive(true);
		}
		
	}
	

	
	public void HideTutorial (bool hide)
	{
		// true activates the overlay, the panel and the hand animation, and false deactivates all
		// three. showHand follows the same flag, so Update animates the hand only while the
		// overlay is shown.
		transparentView.SetActive(hide);
		this.gameObject.SetActive(hide);
		this.showHand = hide;
		tutorialTopPanel.SetActive(hide);
	}
}
