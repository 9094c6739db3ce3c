/*
 * Turns a ScrollRect into a paged carousel with snapping. Drags cancel any running animation, and
 * when a drag ends the view snaps to a page chosen by FindNearest. ScrollToPage sets a target
 * position that Update eases toward each frame, and it also toggles the next and previous buttons
 * and the page-dot sprites. InitializeScroll must run before any of this, because it builds the
 * snap points.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScrollViewScript : MonoBehaviour
{
	
	public int screens = 1; 
	private float[] points;
	private float stepSize;
	public int currentPageIndex;
	/// <summary>
	/// Flick window in seconds. ScrollToPage resets it, and each OnDrag call subtracts the frame
	/// time.
	/// </summary>
	private float timer = 0.4f;
	public GameObject nextButton;
	public GameObject previousButton;
	public GameObject[] pageButtons;
	private bool isFirstStep=true;
	private float startDraggedX;
	private float lastDraggedX;
	private ScrollRect scroll;
	private float targetH;
	private bool isOpenState=false;
	private bool LerpH = true;
	private bool LerpV = false;
	public float targetV;
	
	public bool snapInH = true;
	public bool snapInV = true;

	void Start()
	{
		InitializeScroll();
	}

	void Update( )
	{
		if ( LerpH)
		{
			// Mathf.Lerp clamps its factor to 1. With an elasticity of 0.1 at 25 fps, the normal
			// factor is 100 × 0.1 × 0.04 = 0.4 per frame, while the open-state factor of 50000
			// clamps to 1 and jumps straight to the target.
			scroll.horizontalNormalizedPosition = Mathf.Lerp( scroll.horizontalNormalizedPosition, targetH, (isOpenState?50000:100)*scroll.elasticity * Time.deltaTime );
			if ( Mathf.Approximately( scroll.horizontalNormalizedPosition, targetH ) )
				LerpH = false;
		}

		if ( LerpV )
		{
			scroll.verticalNormalizedPosition = Mathf.Lerp( scroll.verticalNormalizedPosition, targetV, 10f * scroll.elasticity * Time.deltaTime );
			if ( Mathf.Approximately( scroll.verticalNormalizedPosition, targetV ) )
				LerpV = false;

		}
	}
	
	public void DragEnd()
	{
		if ( scroll.horizontal && snapInH) {
			ScrollToPage( FindNearest(scroll.horizontalNormalizedPosition, points ), false) ;
			isFirstStep=true;
		}
		
	}
	
	public void OnDrag()
	{
		LerpH = false;
		LerpV = false;
		timer -= Time.deltaTime;
		if(isFirstStep){
			startDraggedX=scroll.horizontalNormalizedPosition;
		}
	}
	
	public void InitializeScroll()
	{
		scroll = gameObject.GetComponent<ScrollRect>();
		// Inertia is disabled so the page snap is the only motion after a drag is released.
		scroll.inertia = false;
		currentPageIndex=0;
		if (screens > 0 )
		{
			points = new float[ screens ];
			// Snap points span 0..1. For example, 5 screens give a step of 0.25 and points 0,
			// 0.25, 0.5, 0.75 and 1; one screen has its one point at 0.
			stepSize = screens > 1 ? 1f / ( screens - 1 ) : 0;
		
			for ( int i = 0; i < screens; i++ ) 
				points[ i ] = i * stepSize;
		
		}
		else
			points = new float[] { 0 };
	}
	
	public void ScrollToPage( int pageIndex, bool openState = false)
	{
		isOpenState=openState;
		timer = 0.4f;
		// The arrow buttons are updated before the range check, so an out-of-range index still
		// changes their visibility.
		nextButton.SetActive(pageIndex<screens-1);
		previousButton.SetActive(pageIndex>0);

		
		if ( pageIndex < 0 || pageIndex >= screens )
			return;

		//reset image of last element
		var graySprite = Resources.Load("graycircle", typeof(Sprite)) as Sprite;
		// pageButtons needs at least one entry for each screen. The old dot is greyed out before
		// currentPageIndex changes.
		Image previousImage=   pageButtons[currentPageIndex].GetComponent<Image>();
		previousImage.sprite= graySprite;
		
		currentPageIndex = pageIndex;
		if (scroll.horizontal && snapInH) {
			targetH = points[ currentPageIndex ];
			LerpH = true;
		}
		
		if ( scroll.vertical && snapInV )
		{
			// Vertical snapping reuses the horizontal points, so both axes map a page to the same
			// normalized value.
			targetV = points[ currentPageIndex ];
			LerpV = true;
		}
		
		
		
		
		lastDraggedX = targetH;
		
		//draw the pagebuttons as selected
		var whiteSprite = Resources.Load("whitecircle", typeof(Sprite)) as Sprite;
		Image currentImage=  pageButtons[currentPageIndex].GetComponent<Image>();
		currentImage.sprite= whiteSprite;
	}

	
	/// <summary>
	/// A drag inside the flick window that moved more than 1/20 of a page step goes one page in the
	/// drag direction. With 5 pages that threshold is 0.25 / 20 = 0.0125. Otherwise the nearest
	/// point wins.
	/// </summary>
	private int FindNearest( float f, float[] array )
	{
		float distance = Mathf.Infinity;
		// The bias leans toward the drag direction because the scaled candidate distance is
		// compared against the stored unscaled best. With points 0, 0.25 and 0.5, a forward drag
		// to 0.36 picks 0.5 because 0.14 / 2 < 0.11. A backward drag from 0.25 to 0.14 picks 0
		// because 0.11 / 0.5 is not less than 0.14.
		float sensitivity = (lastDraggedX< f ) ? 2f : .5f;
		if(timer>0 && Mathf.Abs(lastDraggedX - startDraggedX) >  stepSize/20){	
			if(lastDraggedX<f &&  (currentPageIndex+1) < points.Length ){
				return currentPageIndex+1;
			}else if (lastDraggedX>f && (currentPageIndex-1)>=0){
				return (currentPageIndex -1);
			}

		}

		int output = 0;
		for ( int index = 0; index < array.Length; index++ )
			if ( Mathf.Abs( array[ index ] - f ) / sensitivity < distance )
			{
				distance = Mathf.Abs( array[ index ] - f );
				output = index;
			}
		return output;
	
	}

}
