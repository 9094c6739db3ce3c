/*
 * Runs a 6×6 connect-the-dots level. It fills a grid of randomly coloured circle clones and
 * follows one touch or mouse drag that links orthogonally adjacent circles of the same colour. On
 * release it scores one point per linked circle, removes them, lets the rest fall and drops new
 * circles in from the top. Moves left and score exist only as UI label text, which is parsed back
 * to ints for every check. circlesMatrix, connectedIndexes and lastSelectedCircle are shared by
 * the touch handlers and the coroutines. A PlayerPrefs "TutorialOn" step number recolours boards,
 * limits hit tests and advances the tutorials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AssemblyCSharp;


/// <summary>
/// Grid placement and hit tests convert screen points through the inherited camera property, so
/// this component needs a Camera on the same object.
/// </summary>
public class GameController : MonoBehaviour
{
	#region Common Variables

	/// <summary>
	/// Raised through OntutorialClose, which passes only the first argument, so disableBomb keeps
	/// its default of true.
	/// </summary>
	public delegate void tutorialCloseHandler(bool enableBackgroundButtons, bool disableBomb = true);
	public event tutorialCloseHandler tutorialClose;

	public delegate void loadTutorialHandler();
	/// <summary>
	/// OnloadTutorial fires this and then removes OverRideLevelFiveStepTwo from it, so that handler
	/// runs once per subscription.
	/// </summary>
	public event loadTutorialHandler loadTutorial;

	public delegate void loadLevelHandler(bool loadedFromOut);
	/// <summary>
	/// OnloadLevel fires this and then removes CreateLevel from it, so that handler runs once per
	/// subscription.
	/// </summary>
	public event loadLevelHandler loadLevel;

	public GameObject rateButton;
	public GameObject socialButton;
	public GameObject facebookLike;
	public GameObject vkontakeLike;

	public GameObject tutorialView;
	public GameObject gameContainer;
	public GameObject topButton;
	public GameObject bottomButton;

	public GameObject circle;
	public GameObject blackMask;

	/// <summary>
	/// Holds the remaining moves as text; DestroyConnectedCircles and CheckLevelComplete int.Parse
	/// it, so it must always hold a plain integer.
	/// </summary>
	public UILabel movesCount;
	/// <summary>
	/// The score also lives only as text and is parsed back for each update and for the win check.
	/// </summary>
	public UILabel currentScore;
	public UILabel levelValue;
	public UILabel target;
	public GameObject bombButton;
	public UILabel bombButtonText;
	public AudioClip[] connectionSounds;
	/// <summary>
	/// Set by CheckLevelComplete on a win or loss; Update ignores all input while it is true, and
	/// CreateLevel clears it.
	/// </summary>
	public bool gameOver;

	/// <summary>
	/// Side length of the square grid. The tutorial overrides use fixed cells up to index 5, so
	/// they need this to be at least 6.
	/// </summary>
	private int matrixSize = 6;

	/// <summary>
	/// Tail of the chain being dragged; OnTouchEnd sets it to null. New links are only made from
	/// it, and a begin touch on the same object is ignored.
	/// </summary>
	private GameObject lastSelectedCircle;

	/// <summary>
	/// Zero-based index into moves and targets; the level number shown and reported is
	/// selectedLevel + 1. Being static, it is shared by all instances.
	/// </summary>
	public static int selectedLevel = 1;
	public GameObject levelCompleteView;
	public GameObject levelFinishView;

	/// <summary>
	/// Indexed [row, column] with row 0 at the top of the screen. Cells are null between a removal
	/// and the refill that follows.
	/// </summary>
	private GameObject[,] circlesMatrix;
	public GameObject line;

	/// <summary>
	/// Gap between circles in screen pixels, chosen by CalculateFactor from the screen width.
	/// </summary>
	private float circleMargin;
	private float marginY;
	/// <summary>
	/// Uniform scale applied to each circle clone in GetRandomCircle.
	/// </summary>
	private float scaleFactor;
	/// <summary>
	/// Set in CreateMatrix to the full sprite width, not half of it; MoveCircleInMatrix and
	/// CreateNewCircles use it as the cell size.
	/// </summary>
	private float circleRadius;


	/// <summary>
	/// Move allowance per level, six per row, 150 entries in all, read at index selectedLevel.
	/// </summary>
	private int[] moves = new int[] { 
		10, 20, 20, 25, 25, 30,
		30, 20, 25, 30, 35, 40,
		50, 30, 35, 40, 45, 50,
		10, 35, 40, 15, 45, 50,
		20, 60, 35, 25, 40, 45,
		15, 55, 60, 20, 65, 35,
		25, 45, 50, 20, 55, 60,
		25, 65, 40, 30, 45, 50,
		35, 60, 65, 30, 30, 40,
		40, 50, 55, 40, 60, 65,
		45, 70, 50, 50, 55, 60,
		50, 65, 50, 55, 55, 60,
		70, 65, 50, 65, 55, 60,
		70, 65, 55, 75, 60, 65,
		100, 55, 60, 70, 65, 70,
		70, 75, 45, 80, 70, 90,
		60, 75, 65, 40, 70, 45,
		75, 10, 80, 10, 85, 20,
		60, 25, 65, 20, 75, 25,
		80, 35, 85, 35, 70, 30,
		70, 30, 70, 40, 70, 50,
		45, 50, 45, 55, 55, 55,
		30, 60, 40, 60, 50, 65,
		30, 65, 30, 70, 150, 200,
		15, 250, 15, 300, 500, 1000
	};

	/// <summary>
	/// Score needed to clear each level, aligned entry for entry with moves; CheckLevelComplete
	/// wins once the score label reaches it.
	/// </summary>
	private int[] targets = new int[] {
		25, 50, 55, 65, 70, 80,
		85, 60, 75, 90, 105, 120,
		150, 95, 110, 125, 140, 155,
		40, 115, 130, 55, 145, 160,
		70, 190, 120, 85, 135, 150,
		60, 180, 195, 75, 210, 125,
		90, 155, 170, 80, 185, 200,
		95, 215, 145, 110, 160, 175,
		130, 205, 220, 125, 120, 150,
		155, 180, 195, 160, 210, 225,
		175, 240, 185, 200, 200, 215,
		205, 230, 190, 225, 205, 220,
		275, 235, 195, 265, 210, 225,
		280, 240, 215, 295, 230, 245,
		370, 220, 235, 285, 250, 265,
		290, 280, 180, 295, 295, 325,
		240, 300, 255, 165, 270, 185,
		285, 45, 300, 50, 315, 85,
		245, 100, 260, 90, 290, 105,
		305, 135, 310, 140, 260, 130,
		255, 135, 250, 170, 245, 210,
		170, 215, 165, 230, 190, 235,
		115, 250, 140, 255, 165, 270,
		100, 275, 105, 300, 500, 700,
		65, 850, 70, 1000, 1700, 3333
	};

	#endregion

	#region Level Creation

	/// <summary>
	/// CalculateFactor has to run before CreateLevel, because CreateMatrix places and scales
	/// circles with circleMargin and scaleFactor.
	/// </summary>
	private void Start()
	{
		// The result views' starting local positions are kept so that LoadView can place them when
		// a level ends.
		completeLocation = levelCompleteView.transform.localPosition;
		finishLocation = levelFinishView.transform.localPosition;
		BombButtonScript.stopIncrease = false;

		levelCompleteView.SetActive(false);

		//Generate the circle matrix
		circlesMatrix = new GameObject[matrixSize, matrixSize];
		
		//Bomb false
		bombActivated = false;

		//Calculate factors
		CalculateFactor();

		//Create the scene randomly
		CreateLevel(true);

		// A Russian system language shows the VK like control in place of the Facebook one; any
		// other language hides the social button and shows rate.
		if (Application.systemLanguage == SystemLanguage.Russian)
		{
			vkontakeLike.SetActive(true);
			facebookLike.SetActive(false);
		}
		else
		{
			socialButton.SetActive(false);
			rateButton.SetActive(true);
		}
		
		//Update daily bonus time
		int dayCount = dailyBonusView.UpdateLastOpenedDate();
		// The info icon shows only when the daily bonus day count is 0 to 5 and above the stored
		// ExpiredDayCount. For example, dayCount 3 with ExpiredDayCount 2 shows it, and dayCount 6
		// hides it.
		InfoIcon.SetActive(dayCount >= 0 && dayCount < 6 && PlayerPrefs.GetInt("ExpiredDayCount") < dayCount);
		
		// GoneToPage 1 makes rate replace the social button. An open daily bonus view is closed by
		// hooking its CloseView to FireCloseView and raising it.
		if (PlayerPrefs.GetInt("GoneToPage", 0) == 1)
        {
			rateButton.SetActive(true);
			socialButton.SetActive(false);
            socialMedia.CheckIsLiked();
            if (dailyBonusView.IsOpened)
            {
                dailyBonusView.FireCloseView += dailyBonusView.CloseView;
                dailyBonusView.OnCloseView();
            }
        }
		
		StartCoroutine(ShowBottomAdMob());
	}

	/// <summary>
	/// Runs on every focus change, so the bomb label is refreshed from PlayerPrefs even when focus
	/// is lost.
	/// </summary>
	void OnApplicationFocus(bool focusStatus)
	{
		bombButtonText.text = PlayerPrefs.GetInt("BombCount").ToString();

		if (focusStatus && PlayerPrefs.GetInt("GoneToPage", 0) == 1)
		{
            rateButton.SetActive(true);
			socialButton.SetActive(false);
			// Moving GoneToPage from 1 to 2 makes this return-from-page handling happen only once.
			PlayerPrefs.SetInt("GoneToPage", 2);
			PlayerPrefs.Save();
			socialMedia.CheckIsLiked();
            if (dailyBonusView.IsOpened)
            {
                dailyBonusView.FireCloseView += dailyBonusView.CloseView;
                dailyBonusView.OnCloseView();
            }
		}

		if (focusStatus)
		{
			AdmobAd.Instance().ShowBannerAd();

			//Check which day
			int dayCount = dailyBonusView.UpdateLastOpenedDate();
			
			// When more than 6 days are reported, the date is updated a second time. The icon
			// check below still uses the first result, and any value above 6 hides the icon.
			if (dayCount > 6)
				dailyBonusView.UpdateLastOpenedDate();

			InfoIcon.SetActive(dayCount >= 0 && dayCount < 6 && PlayerPrefs.GetInt("ExpiredDayCount") < dayCount);

		}

		if (PlayerPrefs.GetInt("FacebookLiked") == 1)
		{
			socialButton.SetActive(false);
			rateButton.SetActive(true);
		}
	}

	#endregion

	#region Update Methods

	/// <summary>
	/// A single touch's phases drive the gesture whenever a touch exists; otherwise the left mouse
	/// button stands in for it.
	/// </summary>
	private void Update()
	{
		if (gameOver)
			return;

		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
				OnTouchBegin(Input.GetTouch(0).position);
			else if (Input.GetTouch(0).phase == TouchPhase.Moved)
				OnTouchMove(Input.GetTouch(0).position);
			else if (Input.GetTouch(0).phase == TouchPhase.Ended)
				OnTouchEnd();
		}
		else if (Input.GetMouseButtonDown(0))
		{
			// A press with no gesture running starts one. A press during a gesture counts as a
			// move if the pointer has changed position.
			if (!touchBegin)
				OnTouchBegin(Input.mousePosition);
			else if (touchBegin && Input.mousePosition != touchLastPosition && touchLastPosition != Vector3.zero)
				OnTouchMove(Input.mousePosition);
		}
		else if (touchBegin && Input.GetMouseButtonUp(0))
			OnTouchEnd();
		else if (touchBegin && Input.mousePosition != touchLastPosition && touchLastPosition != Vector3.zero)
			OnTouchMove(Input.mousePosition);
	}

	#endregion

	#region Create Methods

	/// <summary>
	/// Branches are tested from the widest aspect down, and the first threshold met wins. For
	/// example, a 1080×1920 portrait screen has aspect 0.5625 and lands in the &gt;= 0.56 branch,
	/// giving circleMargin 1080 / 7.5 = 144 pixels and scaleFactor 1.2.
	/// </summary>
	private void CalculateFactor()
	{
		if (camera.aspect >= 0.74)
		{
			circleMargin = Screen.width / 10.5f;
			scaleFactor = 1.1f;
		}
		else if (camera.aspect >= 0.66)
		{
			circleMargin = Screen.width / 8.5f;
			scaleFactor = 1.2f;
		}
		else if (camera.aspect >= 0.62)
		{
			circleMargin = Screen.width / 7.5f;
			scaleFactor = 1.3f;
		}
		else if (camera.aspect >= 0.6)
		{
			circleMargin = Screen.width / 7.5f;
			scaleFactor = 1.3f;
		}
		else if (camera.aspect >= 0.56)
		{
			circleMargin = Screen.width / 7.5f;
			scaleFactor = 1.2f;
		}
		else
		{

			circleMargin = Screen.width / 7.5f;
			scaleFactor = 1.4f;
		}
	}

	/// <summary>
	/// Called at the end of CreateMatrix, after the tutorial colour overrides, so the pointer
	/// targets the circles that were just recoloured.
	/// </summary>
	private void ShowTutorial()
	{
		//Do location positions for the tutorial
		int tutorialOn = PlayerPrefs.GetInt("TutorialOn", 0);
		switch (tutorialOn)
		{
			case 1:
				// Step 1 points along the green run in column 2, from row 1 to row 4, ending half
				// a circleRadius lower than the last circle's centre.
				Vector3 firstCircleLocation = circlesMatrix[1, 2].transform.position;
				Vector3 secondCircleLocation = new Vector3(
					circlesMatrix[4, 2].transform.position.x,
					circlesMatrix[4, 2].transform.position.y - (circleRadius / 2),
					circlesMatrix[4, 2].transform.position.z
				);
				tutorialView.GetComponent<TutorialController>().
					LoadLevelTutorialView(firstCircleLocation, secondCircleLocation, Badge.Green,
					Localization.Get("CONNECT SAME DOTS VERTICALLY!"), 1.5f);

				DisableBackgroundButtons(true);
				break;
			// Step 5 acts only when the player owns a bomb. Without one the board stays random,
			// and TutorialOn is left at 5.
			case 5:
				//To force the tutorial to stop in any place. We must close it with code.
				if (PlayerPrefs.GetInt("BombCount", 0) > 0)
				{
					firstCircleLocation = new Vector3(
						0.94f,
						5 * ((1.9f * bombButton.collider.bounds.size.y) - 0.95f),
						0
					);
					secondCircleLocation = new Vector3(
						1.3f,
						firstCircleLocation.y + 0.45f,
						0
					);
					tutorialView.GetComponent<TutorialController>().
						LoadLevelTutorialView(firstCircleLocation, secondCircleLocation, Badge.Yellow,
						Localization.Get("USE THE BOMB TO REMOVE ONE DOT!"), 1.5f);

					//We must disable the bottom part of background too, for Level 5.
					bombButton.GetComponent<UITexture>().depth = 4;
					bombButtonText.depth = 5;

					// Passing disableBomb false reaches only the bottom bar, while the top bar is
					// fully disabled.
					DisableBackgroundButtons(true, false);
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Builds or rebuilds the board and labels for selectedLevel.
	/// </summary>
	public void CreateLevel(bool loadedFromOut)
	{
		BombButtonScript.inactiveClick = false;

		// (selectedLevel - 1) % 2 is 0 for odd values; for example 3 gives 2 % 2 = 0. There the
		// social button shows only for a Russian system language with no stored like. Even values
		// such as 4 always show rate.
		if ((selectedLevel - 1) % 2 == 0)
		{
			if (PlayerPrefs.GetInt("FacebookLiked") == 1)
			{
				rateButton.SetActive(true);
				socialButton.SetActive(false);
			}
			else if (Application.systemLanguage != SystemLanguage.Russian)
			{
				rateButton.SetActive(true);
				socialButton.SetActive(false);
			}
			else
			{
				rateButton.SetActive(false);
				socialButton.SetActive(true);
			}
		}
		else
		{
			rateButton.SetActive(true);
			socialButton.SetActive(false);
		}
		
		gameOver = false;

		CreateMatrix(loadedFromOut);
		// Moves and target come from the level tables, and the score restarts at 0.
		movesCount.text = moves[selectedLevel].ToString();
		bombButtonText.text = PlayerPrefs.GetInt("BombCount").ToString();

		currentScore.text = "0";
		target.text = targets[selectedLevel].ToString();
		levelValue.text = Localization.Get("Level") + " " + (selectedLevel + 1).ToString();

		// A fresh all-false selection array is made after the grid is built, so no link from the
		// previous board survives.
		connectedIndexes = new bool[matrixSize, matrixSize];
	}

	/// <summary>
	/// Rows are laid out top to bottom and columns left to right in screen pixels, and each centre
	/// is converted to world space. marginX centres 6 widths and 5 gaps. For example, width 1080,
	/// circleWidth 1 and circleMargin 144 give (1080 - (6 + 720)) / 2 = 177. marginY counts 6 gaps.
	/// </summary>
	private void CreateMatrix(bool loadedFromOut)
	{
		// Sizes are read from the template circle's sprite bounds.
		SpriteRenderer shape = circle.GetComponent<CircleScript>().sprRenderer;

		float circleWidth = shape.bounds.size.x;
		float circleHeight = shape.bounds.size.y;

		float marginX = (Screen.width - (matrixSize * circleWidth + (matrixSize - 1) * circleMargin)) / 2.0f;
		marginY = (Screen.height - (matrixSize * circleHeight + matrixSize * circleMargin)) / 2.0f;

		float xPosition = marginX + circleWidth / 2;
		float yPosition = Screen.height - marginY;
		
		//random position decide
		for (int i = 0; i < matrixSize; i++)
		{
			float xTemp = xPosition;
            for (int j = 0; j < matrixSize; j++)
			{
				GameObject randomCircle = GetRandomCircle();

				randomCircle.transform.position = camera.ScreenToWorldPoint(new Vector3(xTemp, yPosition, 0));

                CircleScript circleScript = randomCircle.GetComponent<CircleScript>();
                circleScript.row = i;
                circleScript.column = j;
                // With worldPositionStays false, the values just assigned become local coordinates
                // under gameContainer.
                randomCircle.transform.SetParent(gameContainer.transform, false);

				// On a rebuild, the old circle in the cell is destroyed before its slot is reused.
				if (circlesMatrix[i, j] != null)
					circlesMatrix[i, j].GetComponent<CircleScript>().DestroyObject();

				circlesMatrix[i, j] = randomCircle;

				xTemp += circleWidth + circleMargin;
				// circleRadius ends up as the sprite width; later layout code relies on this
				// value.
				circleRadius = circleWidth;
			}
			yPosition -= circleHeight + circleMargin;
		}
		
		//Override Level 1 
		int tutorialOn = PlayerPrefs.GetInt("TutorialOn", 0);
		// Tutorial steps overwrite colours on the fresh random grid; step 5 needs at least one
		// bomb.
		switch (tutorialOn)
		{
			case 1:
				OverRideLevelOneStepOne();
				break;
			case 5:
				if (PlayerPrefs.GetInt("BombCount", 0) > 0)
					OverRideLevelFiveStepOne();
				break;
			default:
				break;
		}

		//Show tutorial
		ShowTutorial();
	}
	
	#endregion

	#region Private Methods

	/// <summary>
	/// Destroys every object currently tagged ItemToBeRemoved.
	/// </summary>
	private void DestroyPreviousScene()
	{
		GameObject[] destroyItems = GameObject.FindGameObjectsWithTag("ItemToBeRemoved");
		for (int i = 0; i < destroyItems.Length; i++)
			Destroy(destroyItems[i]);
	}

	/// <summary>
	/// Builds the first tutorial board: green down column 2 in rows 1 to 4, a run of wrongIndex
	/// along row 5 in columns 0 to 3, and neighbours recoloured when they are green or match the
	/// cell above them.
	/// </summary>
	private void OverRideLevelOneStepOne()
	{
		DisableBackgroundButtons(true);

		// wrongIndex is any colour but green; commonIndex is neither green nor wrongIndex.
		int wrongIndex = GetSpecificRandomValue((int)CircleColor.Green, (int)CircleColor.Green);
		int commonIndex = GetSpecificRandomValue(wrongIndex, (int)CircleColor.Green);

		// A non-green circle in row 0 of column 2 and wrongIndex in row 5 below keep the green run
		// to exactly rows 1 to 4.
		circlesMatrix[0, 2].GetComponent<CircleScript>().circleColor = (CircleColor)commonIndex;
		circlesMatrix[0, 3].GetComponent<CircleScript>().circleColor = CircleColor.Green;

		//First vertical column
		for (int i = 1; i < 5; i++)
		{
			CircleScript selected = circlesMatrix[i, 2].GetComponent<CircleScript>();
			selected.circleColor = CircleColor.Green;
			// sortingOrder 5 and layer 1 highlight the circle. Layer 1 is the only layer
			// checkTouch hits during a tutorial step.
			selected.sprRenderer.sortingOrder = 5;
			circlesMatrix[i, 2].layer = 1;

			CircleScript col1 = circlesMatrix[i, 1].GetComponent<CircleScript>();
			if (col1.circleColor == CircleColor.Green || circlesMatrix[i - 1, 1].GetComponent<CircleScript>().circleColor == col1.circleColor)
				col1.circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Green, wrongIndex);

			CircleScript col3 = circlesMatrix[i, 3].GetComponent<CircleScript>();
			if (col3.circleColor == CircleColor.Green || circlesMatrix[i - 1, 3].GetComponent<CircleScript>().circleColor == col3.circleColor)
				col3.circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Green, wrongIndex);
		}

		//Bottom 
		for (int i = 0; i < 4; i++)
		{
			CircleScript bottomCircle = circlesMatrix[5, i].GetComponent<CircleScript>();
			bottomCircle.circleColor = (CircleColor)wrongIndex;
			
			CircleScript topCircle = circlesMatrix[4, i].GetComponent<CircleScript>();
			if ((int)topCircle.circleColor == wrongIndex)
				topCircle.circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Green, wrongIndex);
		}

		// A green circle in column 4 ends the row-5 run at column 3.
		circlesMatrix[5, 4].GetComponent<CircleScript>().circleColor = CircleColor.Green;
	}

	/// <summary>
	/// Called once the vertical green chain scores. Only circles above row 5 were removed, so row 5
	/// columns 0 to 3 are still in place when highlighted, before the fall runs. This moves the
	/// tutorial to step 2.
	/// </summary>
	private void OverRideLevelOneStepTwo()
	{
		for (int i = 0; i < 4; i++)
		{
			circlesMatrix[5, i].GetComponent<CircleScript>().sprRenderer.sortingOrder = 5;
			circlesMatrix[5, i].layer = 1;
		}

		Vector3 firstCircleLocation = circlesMatrix[5, 0].transform.position;
		Vector3 secondCircleLocation = circlesMatrix[5, 3].transform.position;
		tutorialView.GetComponent<TutorialController>().LoadLevelTutorialView(firstCircleLocation, secondCircleLocation, Badge.Green, Localization.Get("CONNECT SAME DOTS HORIZONTALLY!"), 1.5f);

		PlayerPrefs.SetInt("TutorialOn", 2);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Builds the bomb tutorial board. Yellow sits at [1,0], [1,1], [2,1], [3,1], [3,2], [1..3,4]
	/// and [2,3], with a non-yellow circle at [3,3] splitting the path. Cells around the path are
	/// forced away from yellow, or recoloured when yellow or equal to the cell above.
	/// </summary>
	public void OverRideLevelFiveStepOne()
	{
		// Passing yellow as both skip values just excludes yellow.
		circlesMatrix[0, 0].GetComponent<CircleScript>().circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Yellow, (int)CircleColor.Yellow);
		circlesMatrix[0, 1].GetComponent<CircleScript>().circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Yellow, (int)CircleColor.Yellow);

		circlesMatrix[1, 0].GetComponent<CircleScript>().circleColor = CircleColor.Yellow;
		circlesMatrix[1, 1].GetComponent<CircleScript>().circleColor = CircleColor.Yellow;
		circlesMatrix[1, 2].GetComponent<CircleScript>().circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Yellow, (int)CircleColor.Yellow);

		for (int i = 2; i <= 3; i++)
		{
			circlesMatrix[i, 1].GetComponent<CircleScript>().circleColor = CircleColor.Yellow;

			CircleScript circleLeft = circlesMatrix[i, 0].GetComponent<CircleScript>();
			if (circleLeft.circleColor == CircleColor.Yellow || circlesMatrix[i - 1, 0].GetComponent<CircleScript>().circleColor == circleLeft.circleColor)
				circleLeft.circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Yellow, (int)CircleColor.Yellow);

			CircleScript circleRight = circlesMatrix[i, 2].GetComponent<CircleScript>();
			if (circleRight.circleColor == CircleColor.Yellow || circlesMatrix[i - 1, 2].GetComponent<CircleScript>().circleColor == circleRight.circleColor)
				circleRight.circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Yellow, (int)CircleColor.Yellow);
		}

		circlesMatrix[4, 1].GetComponent<CircleScript>().circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Yellow, (int)CircleColor.Yellow);

		circlesMatrix[3, 2].GetComponent<CircleScript>().circleColor = CircleColor.Yellow;
		circlesMatrix[3, 3].GetComponent<CircleScript>().circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Yellow, (int)CircleColor.Yellow);

		circlesMatrix[4, 2].GetComponent<CircleScript>().circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Yellow, (int)CircleColor.Yellow);

		circlesMatrix[0, 4].GetComponent<CircleScript>().circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Yellow, (int)CircleColor.Yellow);

		for (int i = 1; i <= 3; i++)
		{
			circlesMatrix[i, 4].GetComponent<CircleScript>().circleColor = CircleColor.Yellow;

			CircleScript circleLeft = circlesMatrix[i, 3].GetComponent<CircleScript>();
			if (circleLeft.circleColor == CircleColor.Yellow || circlesMatrix[i - 1, 3].GetComponent<CircleScript>().circleColor == circleLeft.circleColor)
				circleLeft.circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Yellow, (int)CircleColor.Yellow);

			CircleScript circleRight = circlesMatrix[i, 5].GetComponent<CircleScript>();
			if (circleRight.circleColor == CircleColor.Yellow || circlesMatrix[i - 1, 5].GetComponent<CircleScript>().circleColor == circleRight.circleColor)
				circleRight.circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Yellow, (int)CircleColor.Yellow);
		}

		circlesMatrix[4, 4].GetComponent<CircleScript>().circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Yellow, (int)CircleColor.Yellow);

		// [2,3] is set yellow last, after the loop may have recoloured it. When the bomb removes
		// [3,3], this circle falls into [3,3] and joins both yellow parts into one chain.
		circlesMatrix[2, 3].GetComponent<CircleScript>().circleColor = CircleColor.Yellow;

		circlesMatrix[4, 3].GetComponent<CircleScript>().circleColor = (CircleColor)GetSpecificRandomValue((int)CircleColor.Yellow, (int)CircleColor.Yellow);
	}

	/// <summary>
	/// Puts the bomb button back to depths 0 and 1, highlights [3,3] as the bomb target and sets
	/// step 6. During step 6 a bomb use costs nothing, and the refill calls
	/// OverRideLevelFiveLastPart.
	/// </summary>
	public void OverRideLevelFiveStepTwo()
	{
		bombButton.GetComponent<UITexture>().depth = 0;
		bombButtonText.depth = 1;

		circlesMatrix[3, 3].GetComponent<CircleScript>().sprRenderer.sortingOrder = 5;
		circlesMatrix[3, 3].layer = 1;

		Vector3 firstCircleLocation = new Vector3(
			circlesMatrix[3, 3].transform.position.x + 0.3f,
			circlesMatrix[3, 3].transform.position.y + 0.3f,
			circlesMatrix[3, 3].transform.position.z
		);
		Vector3 secondCircleLocation = new Vector3(
			circlesMatrix[3, 3].transform.position.x + 0.55f,
			circlesMatrix[3, 3].transform.position.y + 0.55f,
			0
		);
		tutorialView.GetComponent<TutorialController>().LoadLevelTutorialView(firstCircleLocation, secondCircleLocation, Badge.Yellow, Localization.Get("USE THE BOMB TO REMOVE ONE DOT!"), 6f);

		PlayerPrefs.SetInt("TutorialOn", 6);
		PlayerPrefs.Save();

		DisableBackgroundButtons(true);
	}

	/// <summary>
	/// Runs after the bomb refill at step 6. [3,3] now holds the yellow circle that fell from
	/// [2,3], so the highlighted cells form one path:
	/// [1,0]-[1,1]-[2,1]-[3,1]-[3,2]-[3,3]-[3,4]-[2,4]-[1,4]. The five pointer points trace its
	/// corners, offset by circleRadius. Sets step 7.
	/// </summary>
	private void OverRideLevelFiveLastPart()
	{
		circlesMatrix[1, 0].GetComponent<CircleScript>().sprRenderer.sortingOrder = 5;
		circlesMatrix[1, 0].layer = 1;
		circlesMatrix[1, 1].GetComponent<CircleScript>().sprRenderer.sortingOrder = 5;
		circlesMatrix[1, 1].layer = 1;

		for (int i = 2; i <= 3; i++)
		{
			circlesMatrix[i, 1].GetComponent<CircleScript>().sprRenderer.sortingOrder = 5;
			circlesMatrix[i, 1].layer = 1;
		}

		circlesMatrix[3, 2].GetComponent<CircleScript>().sprRenderer.sortingOrder = 5;
		circlesMatrix[3, 2].layer = 1;

		for (int i = 1; i <= 3; i++)
		{
			circlesMatrix[i, 4].GetComponent<CircleScript>().sprRenderer.sortingOrder = 5;
			circlesMatrix[i, 4].layer = 1;
		}

		circlesMatrix[3, 3].GetComponent<CircleScript>().sprRenderer.sortingOrder = 5;
		circlesMatrix[3, 3].layer = 1;

		Vector3 firstCircleLocation = circlesMatrix[1, 0].transform.position;
		Vector3 secondCircleLocation = new Vector3(
			circlesMatrix[1, 1].transform.position.x + circleRadius,
			circlesMatrix[1, 1].transform.position.y,
			circlesMatrix[1, 1].transform.position.z
		);
		Vector3 thirdCircleLocation = new Vector3(
			circlesMatrix[3, 1].transform.position.x,
			circlesMatrix[3, 1].transform.position.y + circleRadius,
			circlesMatrix[3, 1].transform.position.z
		);
		Vector3 fourthCircleLocation = new Vector3(
			circlesMatrix[3, 4].transform.position.x + circleRadius,
			circlesMatrix[3, 4].transform.position.y,
			circlesMatrix[3, 4].transform.position.z
		);
		Vector3 fifthCircleLocation = new Vector3(
			circlesMatrix[1, 4].transform.position.x,
			circlesMatrix[1, 4].transform.position.y + circleRadius,
			circlesMatrix[1, 4].transform.position.z
		);
		tutorialView.GetComponent<TutorialController>().LoadFifthTutorialView(
			firstCircleLocation, secondCircleLocation, thirdCircleLocation, fourthCircleLocation, fifthCircleLocation,
			Localization.Get("CONNECT MORE DOTS TO SCORE MORE POINTS!")
		);

		PlayerPrefs.SetInt("TutorialOn", 7);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Finds the screen centre of cell (row, column) with circleRadius as the cell size, then
	/// converts it to world space at z 0. The circle's stored row and column are updated before
	/// CircleScript animates it there. For example, row 2 with circleRadius 1 and circleMargin 144
	/// gives y = Screen.height - marginY - 1 - 290.
	/// </summary>
	private void MoveCircleInMatrix(GameObject circle, int row, int column, bool moveFromZero)
	{
		float marginX = (Screen.width - (matrixSize * circleRadius + (matrixSize - 1) * circleMargin)) / 2.0f;
		float yPosition = Screen.height - marginY - circleRadius - ((circleRadius + circleMargin) * row);
		float xPosition = marginX + circleRadius / 2 + ((circleRadius + circleMargin) * column);

		Vector3 newPosition = camera.ScreenToWorldPoint(new Vector3(xPosition, yPosition, 0));
		newPosition.z = 0;

		CircleScript circleScript = circle.GetComponent<CircleScript>();
		circleScript.row = row;
		circleScript.column = column;

		circleScript.AnimateToPosition(newPosition);
	}

	/// <summary>
	/// Scores and clears the current chain. A chain of two or more circles costs one move and adds
	/// one point per circle; for example, 4 linked circles take moves from 20 to 19 and score from
	/// 10 to 14. A single selected circle is simply cleared at no cost.
	/// </summary>
	private IEnumerator DestroyConnectedCircles(bool shouldWait = false)
	{
		// Blocks OnTouchMove until FillEmptyCellsInMatrix or the next OnTouchBegin clears the
		// flag.
		preventMoveonDestroyMode = true;

		if (shouldWait)
			yield return new WaitForSeconds(0.01f);

		//Score
		int score = 0;
		for (int i = 0; i < matrixSize; i++)
			for (int j = 0; j < matrixSize; j++)
				if (connectedIndexes[i, j])
					score++;

		if (score >= 2)
		{
			movesCount.text = (int.Parse(movesCount.text) - 1).ToString();
			currentScore.text = (int.Parse(currentScore.text) + score).ToString();

			//Tutorial clause
			int tutorialOn = PlayerPrefs.GetInt("TutorialOn");
			// A scoring chain advances the tutorial. Step 1 goes to the horizontal step, step 2
			// ends the first tutorial, and step 7 ends the bomb tutorial and re-enables the
			// background buttons.
			switch (tutorialOn)
			{
				case 1:
					for (int k = 1; k < 5; k++)
					{
						circlesMatrix[k, 2].GetComponent<CircleScript>().sprRenderer.sortingOrder = 2;
						circlesMatrix[k, 2].layer = 1;
					}
					OverRideLevelOneStepTwo();
					break;
				case 2:
					for (int k = 0; k < 4; k++)
					{
						circlesMatrix[5, k].GetComponent<CircleScript>().sprRenderer.sortingOrder = 2;
						circlesMatrix[5, k].layer = 1;
					}
					StartCoroutine(tutorialView.GetComponent<TutorialController>().ShowMessage(Badge.Purple, Localization.Get("KEEP GOING! REACH THE TARGET!"), 2.0f, false, false, false));
					PlayerPrefs.SetInt("TutorialOn", 0);
					PlayerPrefs.Save();
					break;
				case 7:
					DisableBackgroundButtons(false, true);
					tutorialView.GetComponent<TutorialController>().HideTutorial(false);
					PlayerPrefs.SetInt("TutorialOn", 0);
					PlayerPrefs.Save();
					break;
				default:
					break;
			}

			yield return new WaitForSeconds(0.01f);

			// Line children are gathered into a list first and then destroyed, so the transform is
			// not changed while it is being iterated.
			var children = new List<GameObject>();
			foreach (Transform child in lineContainer.transform)
				children.Add(child.gameObject);
			children.ForEach(child => Destroy(child));

			//Destroy the items
			for (int i = 0; i < matrixSize; i++)
				for (int j = 0; j < matrixSize; j++)
					if (connectedIndexes[i, j])
					{
						circlesMatrix[i, j].GetComponent<CircleScript>().DestroyObject();
						// Nulled cells are the gaps that FillEmptyCellsInMatrix and
						// CreateNewCircles look for.
						circlesMatrix[i, j] = null;
					}

			ClearConnections();
			StartCoroutine(FillEmptyCellsInMatrix());
		}
		else
		{
			ClearConnections();
		}
	}

	/// <summary>
	/// Count of circles in the current chain, used to pick the connection sound; never left below
	/// zero.
	/// </summary>
	private int countInserted;
	/// <summary>
	/// [row, column] flags for circles in the current chain; allocated by CreateLevel.
	/// </summary>
	private bool[,] connectedIndexes;
	/// <summary>
	/// True from OnTouchBegin to OnTouchEnd; the mouse path in Update uses it to tell a drag from a
	/// new press.
	/// </summary>
	private bool touchBegin;
	/// <summary>
	/// While true, the next tapped circle is destroyed by the bomb; CreateNewCircles clears it.
	/// </summary>
	public static bool bombActivated;
	public SocialMedia socialMedia;
	public GameObject InfoIcon;

	/// <summary>
	/// Adds a circle to the chain. Touching a circle already in the chain scores the chain at once,
	/// after a short wait, instead of adding it. The sound index is countInserted - 2 below 10 and
	/// 9 from 10 up: the 2nd circle plays clip 0, the 9th clip 7 and the 12th clip 9.
	/// connectionSounds therefore needs at least 10 clips.
	/// </summary>
	private void InsertConnections(int row, int column)
	{
		if (connectedIndexes[row, column])
		{
			StartCoroutine(DestroyConnectedCircles(true));
			countInserted--;
			if (countInserted < 0)
				countInserted = 0;
		}
		else
		{
			countInserted++;

			if (countInserted > 1)
				MusicManager.instance.PlayConnectionSound(connectionSounds[countInserted < 10 ? countInserted - 2 : 9]);

			connectedIndexes[row, column] = true;
		}
	}

	/// <summary>
	/// Takes the tail out of the chain when the drag backs up; a sound for the shorter length plays
	/// only while more than one circle remains.
	/// </summary>
	private void RemovedPreviousConnection(int row, int column)
	{
		connectedIndexes[row, column] = false;
		countInserted--;

		if (countInserted > 1)
			MusicManager.instance.PlayConnectionSound(connectionSounds[countInserted < 10 ? countInserted - 2 : 9]);
	}

	private void ClearConnections()
	{
		countInserted = 0;

		for (int i = 0; i < matrixSize; i++)
			for (int j = 0; j < matrixSize; j++)
				connectedIndexes[i, j] = false;
	}

	/// <summary>
	/// Lets circles fall into empty cells, one column at a time. Rows are scanned from the bottom
	/// up, and each circle slides down one row at a time while the cell below is empty, so lower
	/// circles settle before upper ones land on them. For example, a circle in row 2 with rows 3
	/// and 4 empty and row 5 filled moves to 3, then 4, and stops.
	/// </summary>
	private IEnumerator FillEmptyCellsInMatrix()
	{
		yield return new WaitForSeconds(0.06f);
		
		//We start from height and we cross to bottom
		bool canDown = false;
		for (int j = 0; j < matrixSize; j++)
		{
			for (int i = matrixSize - 1; i >= 0; i--)
			{
				int tempRow = i + 1;
				int current = i;

				canDown = true;

				// current follows the moving circle down. If the cell at current is empty, the
				// loop just advances until tempRow passes the bottom, so it always ends.
				while (canDown)
				{
					//If we can move to the empty area
					if (circlesMatrix[current, j] != null && tempRow < matrixSize && circlesMatrix[tempRow, j] == null)
					{
						circlesMatrix[tempRow, j] = circlesMatrix[current, j];

						MoveCircleInMatrix(circlesMatrix[tempRow, j], tempRow, j, false);
						circlesMatrix[current, j] = null;
					}
					else if (tempRow >= matrixSize || circlesMatrix[tempRow, j] != null)
						canDown = false;

					current += 1;
					tempRow = current + 1;
				}
			}
		}

		// Dragging is allowed again once the falls are scheduled; new circles then arrive through
		// CreateNewCircles.
		preventMoveonDestroyMode = false;
		StartCoroutine(CreateNewCircles());
	}

	/// <summary>
	/// Draws a colour index in [0, Fields.CircleTotalCount) and redraws until it differs from both
	/// skip values. Pass the same value twice to exclude one colour. At least one colour must lie
	/// outside the skips, or the loop never returns.
	/// </summary>
	private int GetSpecificRandomValue(int firstSkip, int secondSkip)
	{
		int index = UnityEngine.Random.Range(0, Fields.CircleTotalCount);

		while (index == firstSkip || index == secondSkip)
			index = UnityEngine.Random.Range(0, Fields.CircleTotalCount);

		return index;
	}

	/// <summary>
	/// Clones the circle template at the origin, scales it by scaleFactor and gives it a uniformly
	/// random colour; the caller places and parents it.
	/// </summary>
	private GameObject GetRandomCircle()
	{
		int index = UnityEngine.Random.Range(0, Fields.CircleTotalCount);
		GameObject randomCircle = Instantiate(circle, Vector3.zero, Quaternion.identity) as GameObject;
		randomCircle.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
		
		CircleScript circleScript = randomCircle.GetComponent(typeof(CircleScript)) as CircleScript;
		circleScript.circleColor = (CircleColor)index;

		return randomCircle;
	}

	/// <summary>
	/// Fills every remaining null cell. A finished bomb use ends here: bomb clicks are accepted
	/// again and bombActivated is cleared. Each new circle starts at the top screen edge above its
	/// column and animates down to its cell.
	/// </summary>
	private IEnumerator CreateNewCircles()
	{
		if (bombActivated)
		{
			BombButtonScript.inactiveClick = false;
			bombActivated = false;
		}

		yield return new WaitForSeconds(0.21f);

		float marginX = (Screen.width - (matrixSize * circleRadius + (matrixSize - 1) * circleMargin)) / 2.0f;

		//Drop new circles into the empty cells from the top of the screen
		for (int i = 0; i < matrixSize; i++)
			for (int j = 0; j < matrixSize; j++)
				if (circlesMatrix[i, j] == null)
				{
					GameObject randomCircle = GetRandomCircle();

					float xPosition = marginX + circleRadius / 2 + ((circleRadius + circleMargin) * j);
					Vector3 newPos = camera.ScreenToWorldPoint(new Vector3(xPosition, Screen.height, 0));
					newPos.z = 0;
					randomCircle.transform.position = newPos;
					randomCircle.transform.SetParent(gameContainer.transform, false);

					MoveCircleInMatrix(randomCircle, i, j, true);
					circlesMatrix[i, j] = randomCircle;
				}

		int tutorialOn = PlayerPrefs.GetInt("TutorialOn");
		// Step 6 means the bomb tutorial target was just removed, so the final chain step is set
		// up on the refilled board.
		if (tutorialOn == 6)
			OverRideLevelFiveLastPart();
	}
	#endregion

	#region Touch Methods

	/// <summary>
	/// Starts a gesture. With a bomb armed, the hit circle is removed instead of starting a chain:
	/// its cell is nulled, the column refills, and one bomb is taken from the label and PlayerPrefs
	/// unless the tutorial is at step 6. Otherwise the hit circle becomes the first link.
	/// </summary>
	private void OnTouchBegin(Vector3 touchPosition)
	{
		touchLastPosition = touchPosition;
		touchBegin = true;
		// Clears a block left behind by a one-circle chain, since that path in
		// DestroyConnectedCircles never schedules a refill to clear it.
		preventMoveonDestroyMode = false;

		Collider2D col = checkTouch(touchPosition);

		if (col != null && col.gameObject != lastSelectedCircle)
		{
			lastSelectedCircle = col.gameObject;
			CircleScript selectedCircle = lastSelectedCircle.GetComponent<CircleScript>();

			if (bombActivated)
			{
				BombButtonScript.inactiveClick = true;
				MusicManager.instance.PlayBombExplodeSound();

				circlesMatrix[selectedCircle.row, selectedCircle.column] = null;
				Destroy(col.gameObject);

				StartCoroutine(FillEmptyCellsInMatrix());

				bombButton.GetComponent<BombButtonScript>().StopScaling();

				int tutorialOn = PlayerPrefs.GetInt("TutorialOn", 0);

				//Don't waste the bomb in the bomb tutorial
				if (tutorialOn != 6)
				{
					int result = int.Parse(bombButtonText.text) - 1;
					bombButtonText.text = result.ToString();

					PlayerPrefs.SetInt("BombCount", result);
					PlayerPrefs.Save();
				}

				return;
			}

			InsertConnections(selectedCircle.row, selectedCircle.column);
		}
	}

	/// <summary>
	/// Extends or shortens the chain as the pointer enters a neighbouring circle. A same-colour
	/// orthogonal neighbour not yet linked to the tail gets a line and becomes the new tail. If
	/// CheckConnection reports a link with the tail, the drag went back: the tail leaves the chain
	/// and that link is removed.
	/// </summary>
	private void OnTouchMove(Vector3 touchPosition)
	{
		touchLastPosition = touchPosition;

		Collider2D col = checkTouch(touchPosition);

		if (col != null && col.gameObject != lastSelectedCircle && lastSelectedCircle != null && !preventMoveonDestroyMode)
		{
			CircleScript firstSelectedCircle = lastSelectedCircle.GetComponent<CircleScript>();
			CircleScript checkCircle = col.gameObject.GetComponent<CircleScript>();

			if (firstSelectedCircle.circleColor == checkCircle.circleColor && CheckNeedConnect(checkCircle) && !checkCircle.CheckConnection(lastSelectedCircle))
			{
				//Connect the line
				float originX = 0.0f;
				float originY = 0.0f;
				float destinationX = 0.0f;
				float destinationY = 0.0f;

				// Different columns mean a horizontal link, so y stays at the tail's. The same
				// column means a vertical link, so x stays at the tail's.
				if (firstSelectedCircle.column > checkCircle.column)
				{
					originX = lastSelectedCircle.transform.position.x;
					destinationX = col.gameObject.transform.position.x;

					originY = lastSelectedCircle.transform.position.y;
					destinationY = lastSelectedCircle.transform.position.y;
				}
				else if (firstSelectedCircle.column < checkCircle.column)
				{
					originX = lastSelectedCircle.transform.position.x;
					destinationX = col.gameObject.transform.position.x;

					originY = lastSelectedCircle.transform.position.y;
					destinationY = originY;
				}
				else if (firstSelectedCircle.row > checkCircle.row)
				{
					originX = lastSelectedCircle.transform.position.x;
					destinationX = originX;

					originY = lastSelectedCircle.transform.position.y;
					destinationY = col.gameObject.transform.position.y;
				}
				else
				{
					originX = lastSelectedCircle.transform.position.x;
					destinationX = originX;

					originY = lastSelectedCircle.transform.position.y;
					destinationY = col.gameObject.transform.position.y;
				}
            
				// A tail that already has a line gets no second one.
				if (firstSelectedCircle.Line == null)
				{
					InsertConnections(checkCircle.row, checkCircle.column);

					GameObject newLine = Instantiate(line, lastSelectedCircle.transform.position, Quaternion.identity) as GameObject;
					LineRenderer currentLine = newLine.GetComponent<LineRenderer>();

					//Tutorial sorting order
					int tutorialOn = PlayerPrefs.GetInt("TutorialOn", 0);

					// During steps 1, 2 and 7, lines sort at 4, above ordinary circles and below
					// highlighted ones at 5.
					if (tutorialOn == 1 || tutorialOn == 2 || tutorialOn == 7)
						currentLine.sortingOrder = 4;
					else
						currentLine.sortingOrder = 1;

					currentLine.SetPosition(0, new Vector3(originX, originY, 0f));
					// The material is loaded by colour name from Resources/Materials, so each
					// CircleColor needs a material with exactly that name.
					currentLine.material = Resources.Load("Materials/" + firstSelectedCircle.circleColor.ToString(), typeof(Material)) as Material;
					currentLine.SetPosition(1, new Vector3(destinationX, destinationY, 0f));

					firstSelectedCircle.Line = newLine;
					newLine.transform.SetParent(lineContainer.transform, false);

					firstSelectedCircle.SetConnectionWithObject(col.gameObject);

					lastSelectedCircle = col.gameObject;
				}
			}
			else if (CheckNeedConnect(checkCircle) && checkCircle.circleColor == firstSelectedCircle.circleColor)
			{
				RemovedPreviousConnection(firstSelectedCircle.row, firstSelectedCircle.column);

				checkCircle.DestroyConnectionWithObject(lastSelectedCircle);
				lastSelectedCircle = col.gameObject;
			}
		}
	}

	/// <summary>
	/// DestroyConnectedCircles is started first and runs to its first yield straight away, so the
	/// moves and score labels are already updated when CheckLevelComplete reads them.
	/// </summary>
	private void OnTouchEnd()
	{
		touchBegin = false;
		lastSelectedCircle = null;
		StartCoroutine(DestroyConnectedCircles());
		StartCoroutine(CheckLevelComplete());
	}

	#endregion

	#region PublicMethods

	/// <summary>
	/// Fires tutorialClose, then removes DisableBackgroundButtons from it so that handler runs only
	/// once.
	/// </summary>
	public void OntutorialClose(bool disable)
	{
		if (tutorialClose != null)
		{
			tutorialClose(disable);
			tutorialClose -= DisableBackgroundButtons;
		}
	}

	public void OnloadTutorial()
	{
		if (loadTutorial != null)
		{
			loadTutorial();
			loadTutorial -= OverRideLevelFiveStepTwo;
		}
	}

	public void OnloadLevel(bool loadedFromOut)
	{
		if (loadLevel != null)
		{
			loadLevel(loadedFromOut);
			loadLevel -= CreateLevel;
		}
	}

	/// <summary>
	/// The top bar always follows disable; disableBomb is passed only to the bottom bar.
	/// </summary>
	public void DisableBackgroundButtons(bool disable, bool disableBomb = true)
	{
		topButton.transform.DisableColliderRecursively(disable);
		bottomButton.transform.DisableColliderRecursively(disable, disableBomb);
	}

	#endregion

	#region Complementer Methods

	/// <summary>
	/// True only for the four orthogonal neighbours of the tail. For a tail at (2, 3) it accepts
	/// (1, 3), (3, 3), (2, 2) and (2, 4), and rejects the diagonal (3, 4) and the tail itself. It
	/// reads lastSelectedCircle, which must not be null.
	/// </summary>
	private bool CheckNeedConnect(CircleScript currentSelected)
	{
		CircleScript lastSelected = lastSelectedCircle.GetComponent<CircleScript>();

		if (currentSelected.row == lastSelected.row + 1 && currentSelected.column == lastSelected.column)
			return true;
		else if (currentSelected.row == lastSelected.row - 1 && currentSelected.column == lastSelected.column)
			return true;
		else if (currentSelected.row == lastSelected.row && currentSelected.column == lastSelected.column - 1)
			return true;
		else if (currentSelected.row == lastSelected.row && currentSelected.column == lastSelected.column + 1)
			return true;

		return false;
	}

	/// <summary>
	/// Layer mask 2 is bit 1, so only layer 1 is hit, and that is the layer the tutorial overrides
	/// put on highlighted circles. Outside the listed steps, any collider at the point is returned.
	/// </summary>
	private Collider2D checkTouch(Vector3 pos)
	{
		//Only tutorial circles while a tutorial is on
		int tutorialOn = PlayerPrefs.GetInt("TutorialOn", 0);
		if (tutorialOn == 1 ||
		    tutorialOn == 2 ||
		    tutorialOn == 6 ||
		    tutorialOn == 7 ||
		    tutorialOn == 5)
		{
			return Physics2D.OverlapPoint(camera.ScreenToWorldPoint(pos), 2);
		}

		return Physics2D.OverlapPoint(camera.ScreenToWorldPoint(pos));
	}

	/// <summary>
	/// Last pointer position recorded by OnTouchBegin or OnTouchMove; Update compares the mouse
	/// with it to detect drags.
	/// </summary>
	private Vector3 touchLastPosition;
	/// <summary>
	/// True from the start of DestroyConnectedCircles until the fall is scheduled or a new touch
	/// begins.
	/// </summary>
	public bool preventMoveonDestroyMode;

	/// <summary>
	/// The win test comes before the loss test, so reaching the target on the last move wins; for
	/// example, target 25 and score 27 with 0 moves left is a win. Either outcome sets gameOver at
	/// once and shows the result view after 0.8 s.
	/// </summary>
	private IEnumerator CheckLevelComplete()
	{
		LevelCompleteScript levelCompleteScript = levelCompleteView.GetComponent<LevelCompleteScript>();

		if (targets[selectedLevel] <= int.Parse(currentScore.text))
		{
			gameOver = true;
			DisableBackgroundButtons(true, true);

			yield return new WaitForSeconds(0.8f);

			MusicManager.instance.PlayLevelCompleteSound();

			int completedLevel = PlayerPrefs.GetInt("LevelCompleteIndex", 0);

			int levelNumber = selectedLevel + 1;
			SubmitAchievement(levelNumber);
			IncreaseBombCount(levelNumber);

			// Level 150, the last entry of the tables, shows the separate finish view and leaves
			// LevelCompleteIndex untouched.
			if (levelNumber == 150)
			{
				LevelCompleteScript gameFinished = levelFinishView.GetComponent<LevelCompleteScript>();
				gameFinished.gameState = GameState.GameFinished;

				gameFinished.ShowAd += CheckNeedShowAd;
				gameFinished.LoadView(finishLocation, levelNumber);
			}
			else
			{
				// LevelCompleteIndex only grows, so replaying an earlier level keeps the higher
				// stored value.
				if (levelNumber > completedLevel)
				{
					PlayerPrefs.SetInt("LevelCompleteIndex", levelNumber);
					PlayerPrefs.Save();
				}

				levelCompleteScript.gameState = GameState.LevelComplete;

				// CheckNeedShowAd removes itself from both views when it runs, so it fires once
				// per level end.
				levelCompleteScript.ShowAd += CheckNeedShowAd;
				levelCompleteScript.LoadView(completeLocation, levelNumber);
			}
		}
		else if (int.Parse(movesCount.text) == 0)
		{
			gameOver = true;
			yield return new WaitForSeconds(0.8f);
			MusicManager.instance.PlayLevelFailedSound();

			levelCompleteScript.gameState = GameState.LevelFailed;

			levelCompleteScript.ShowAd += CheckNeedShowAd;
			levelCompleteScript.LoadView(completeLocation, selectedLevel+1);
			DisableBackgroundButtons(true, true);
		}
	}

	/// <summary>
	/// Removed from both views' ShowAd so it acts once. From level 11 on, the banner is hidden and
	/// the ad manager is asked for its next ad, with ShowAdMob hooked to run when that ad fires.
	/// </summary>
	private void CheckNeedShowAd(int levelNumber)
	{
		LevelCompleteScript levelFinish = levelFinishView.GetComponent<LevelCompleteScript>();
		LevelCompleteScript levelComplete = levelCompleteView.GetComponent<LevelCompleteScript>();

		levelComplete.ShowAd -= CheckNeedShowAd;
		levelFinish.ShowAd -= CheckNeedShowAd;

		if (levelNumber > 10)
		{
			AdmobAd.Instance().HideBannerAd();

			SDKAPiManager.manager.ShowAdMob += ShowAdMob;
			StartCoroutine(SDKAPiManager.manager.ShowNextAd());
		}
	}

	/// <summary>
	/// Unhooks itself, then loads an interstitial and brings the banner back.
	/// </summary>
	private void ShowAdMob()
	{
		
		SDKAPiManager.manager.ShowAdMob -= ShowAdMob;
		AdmobAd.Instance().LoadInterstitialAd();
		AdmobAd.Instance().ShowBannerAd();
	}

	/// <summary>
	/// Loads and shows the bottom banner half a second after Start.
	/// </summary>
	private IEnumerator ShowBottomAdMob()
    {
		yield return new WaitForSeconds(0.5f);
		AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.BANNER, AdmobAd.AdLayout.BOTTOM);
		AdmobAd.Instance().ShowBannerAd();
    }

	/// <summary>
	/// Skips when FailedGameCenter is 1 or the player is not signed in to Google Play Games. Only
	/// the level numbers in the switch unlock an achievement.
	/// </summary>
	private void SubmitAchievement(int completedLevel)
	{
		if (PlayerPrefs.GetInt("FailedGameCenter") == 1 || !GoogleGPGS.Instance().IsUserLoggedIn())
			return;

		switch (completedLevel)
		{
			case 1:
				GoogleGPGS.Instance().UnlockAchievement("ACHIEVEMENT_ID_LEVEL_1");
				break;
			case 20:
				GoogleGPGS.Instance().UnlockAchievement("ACHIEVEMENT_ID_LEVEL_20");
				break;
			case 40:
				GoogleGPGS.Instance().UnlockAchievement("ACHIEVEMENT_ID_LEVEL_40");
				break;
			case 50:
				GoogleGPGS.Instance().UnlockAchievement("ACHIEVEMENT_ID_LEVEL_50");
				break;
			case 60:
				GoogleGPGS.Instance().UnlockAchievement("ACHIEVEMENT_ID_LEVEL_60");
				break;
			case 70:
				GoogleGPGS.Instance().UnlockAchievement("ACHIEVEMENT_ID_LEVEL_70");
				break;
			case 80:
				GoogleGPGS.Instance().UnlockAchievement("ACHIEVEMENT_ID_LEVEL_80");
				break;
			case 100:
				GoogleGPGS.Instance().UnlockAchievement("ACHIEVEMENT_ID_LEVEL_100");
				break;
			case 110:
				GoogleGPGS.Instance().UnlockAchievement("ACHIEVEMENT_ID_LEVEL_110");
				break;
			case 120:
				GoogleGPGS.Instance().UnlockAchievement("ACHIEVEMENT_ID_LEVEL_120");
				break;
			case 130:
				GoogleGPGS.Instance().UnlockAchievement("ACHIEVEMENT_ID_LEVEL_130");
				break;
			case 140:
				GoogleGPGS.Instance().UnlockAchievement("ACHIEVEMENT_ID_LEVEL_140");
				break;
			case 150:
				GoogleGPGS.Instance().UnlockAchievement("ACHIEVEMENT_ID_LEVEL_150");
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Swaps the social button for rate once FacebookLiked is stored as 1.
	/// </summary>
	public void OnLike()
	{
		if (PlayerPrefs.GetInt("FacebookLiked") == 1)
		{
			rateButton.SetActive(true);
			socialButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Parent of all chain line objects; DestroyConnectedCircles destroys its children after each
	/// scoring chain.
	/// </summary>
	public GameObject lineContainer;
	
	/// <summary>
	/// Grants 5 bombs the first time each listed level is completed. The LevelNBombIncreased key is
	/// a once-only marker: HasKey checks only that it exists, so its stored value of 0 does not
	/// matter. For example, 2 bombs at level 30 become 7, and replaying level 30 grants nothing.
	/// </summary>
	private void IncreaseBombCount(int completedLevel)
	{
		int bombCount = PlayerPrefs.GetInt("BombCount", 0);

		switch (completedLevel)
		{
			case 30:
				if (!PlayerPrefs.HasKey("Level30BombIncreased"))
				{
					bombCount += 5;
					PlayerPrefs.SetInt("Level30BombIncreased", 0);
					PlayerPrefs.Save();

					PlayerPrefs.SetInt("BombCount", bombCount);
					PlayerPrefs.Save();

					bombButtonText.text = bombCount.ToString();
					StartCoroutine(tutorialView.GetComponent<TutorialController>().
						ShowMessage(Badge.Purple, "GREAT! YOU WIN 5 BOMBS!", 2.0f, true, false, false));
				}
				break;
			case 50:
				if (!PlayerPrefs.HasKey("Level50BombIncreased"))
				{
					bombCount += 5;
					PlayerPrefs.SetInt("Level50BombIncreased", 0);
					PlayerPrefs.Save();

					PlayerPrefs.SetInt("BombCount", bombCount);
					PlayerPrefs.Save();

					bombButtonText.text = bombCount.ToString();
					StartCoroutine(tutorialView.GetComponent<TutorialController>().
						ShowMessage(Badge.Purple, "GREAT! YOU WIN 5 BOMBS!", 2.0f, true, false, false));
				}
				break;
			case 70:
				if (!PlayerPrefs.HasKey("Level70BombIncreased"))
				{
					bombCount += 5;
					PlayerPrefs.SetInt("Level70BombIncreased", 0);
					PlayerPrefs.Save();

					PlayerPrefs.SetInt("BombCount", bombCount);
					PlayerPrefs.Save();

					bombButtonText.text = bombCount.ToString();
					StartCoroutine(tutorialView.GetComponent<TutorialController>().
						ShowMessage(Badge.Purple, "GREAT! YOU WIN 5 BOMBS!", 2.0f, true, false, false));
				}
				break;
			case 90:
				if (!PlayerPrefs.HasKey("Level90BombIncreased"))
				{
					bombCount += 5;
					PlayerPrefs.SetInt("Level90BombIncreased", 0);
					PlayerPrefs.Save();

					PlayerPrefs.SetInt("BombCount", bombCount);
					PlayerPrefs.Save();

					bombButtonText.text = bombCount.ToString();
					StartCoroutine(tutorialView.GetComponent<TutorialController>().
						ShowMessage(Badge.Purple, "GREAT! YOU WIN 5 BOMBS!", 2.0f, true, false, false));
				}
				break;
			case 100:
				if (!PlayerPrefs.HasKey("Level100BombIncreased"))
				{
					bombCount += 5;
					PlayerPrefs.SetInt("Level100BombIncreased", 0);
					PlayerPrefs.Save();

					PlayerPrefs.SetInt("BombCount", bombCount);
					PlayerPrefs.Save();

					bombButtonText.text = bombCount.ToString();
					StartCoroutine(tutorialView.GetComponent<TutorialController>().
						ShowMessage(Badge.Purple, "GREAT! YOU WIN 5 BOMBS!", 2.0f, true, false, false));
				}
				break;
			case 120:
				if (!PlayerPrefs.HasKey("Level120BombIncreased"))
				{
					bombCount += 5;
					PlayerPrefs.SetInt("Level120BombIncreased", 0);
					PlayerPrefs.Save();

					PlayerPrefs.SetInt("BombCount", bombCount);
					PlayerPrefs.Save();

					bombButtonText.text = bombCount.ToString();
					StartCoroutine(tutorialView.GetComponent<TutorialController>().
						ShowMessage(Badge.Purple, "GREAT! YOU WIN 5 BOMBS!", 2.0f, true, false, false));
				}
				break;
			case 140:
				if (!PlayerPrefs.HasKey("Level140BombIncreased"))
				{
					bombCount += 5;
					PlayerPrefs.SetInt("Level140BombIncreased", 0);
					PlayerPrefs.Save();

					PlayerPrefs.SetInt("BombCount", bombCount);
					PlayerPrefs.Save();

					bombButtonText.text = bombCount.ToString();
					StartCoroutine(tutorialView.GetComponent<TutorialController>().
						ShowMessage(Badge.Purple, "GREAT! YOU WIN 5 BOMBS!", 2.0f, true, false, false));
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Filled in Start and passed to LoadView, so each result view opens at its starting position.
	/// </summary>
	public Vector3 completeLocation;
	public Vector3 finishLocation;

    /// <summary>
    /// Start and OnApplicationFocus read the daily bonus day count from this view and close it when
    /// the social page flow requires.
    /// </summary>
    public DailyBonusScript dailyBonusView;
	#endregion
}
