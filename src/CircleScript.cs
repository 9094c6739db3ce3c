/*
 * A single dot on the board: setting its color loads the sprite named after that color,
 * AnimateToPosition makes Update ease it toward a target and trigger Shake on arrival, and it
 * keeps one connected object and the line drawn for it.
 */
using UnityEngine;
using System.Collections;

using AssemblyCSharp;

public class CircleScript : MonoBehaviour {

	private CircleColor _circleColor;
	
	public SpriteRenderer sprRenderer;
	
	public GameObject Line;
	
	public float speed;
	
	private GameObject connectionFirst;
	
	public int row;
	
	public int column;
	
	private bool shouldMove;
	
	private bool shakeStarted;
	
	private Vector3 targetPosition;
	
	private Animator circleShake;
	
	
	public CircleColor circleColor
	{
		get
		{
			return _circleColor;
		}
		set
		{
			_circleColor = value;
			
			string[] values = Circle.GetValues();
			// Indexes the names by the enum's numeric value, so the enum order must match
			// Circle.GetValues.
			Sprite sprite = Resources.Load(values[(int)_circleColor], typeof(Sprite)) as Sprite;
			sprRenderer.sprite = sprite;
		}
	}
	
	void Update()
	{
		if(shouldMove)
		{
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, targetPosition, Time.deltaTime * speed);
			// Lerp with deltaTime*speed closes a share of the gap each frame and never lands
			// exactly, so the dot snaps once within a twentieth of its height, e.g. 0.05 for a
			// height of 1; only y is checked, so a target above the dot counts as reached at once.
			float epsilon = sprRenderer.bounds.size.y / 20;
			bool shouldShake = gameObject.transform.position.y - epsilon <= targetPosition.y;
			// Read before the shake starts, so movement ends on the frame after the snap.
			shouldMove = !shakeStarted;
			if(shouldShake && !shakeStarted)
			{
				gameObject.transform.position = targetPosition;
				shakeStarted = true;
				Shake();
			}
		}
	}
	
	public void SetScaleFactor(float factor)
	{
		sprRenderer.gameObject.transform.localScale = new Vector3(factor, factor, factor);
	}
	
	private void Shake()
	{
		Animator anim = GetComponent<Animator>();
		anim.SetTrigger("Shake");
	}
	
	public void DestroyConnectionWithObject(GameObject destroyObject)
	{
		if(connectionFirst == destroyObject)
		{
			connectionFirst = null;
		}
		
		Destroy(Line);
		Line = null;
	}
	
	public void DestroyObject()
	{
		Line = null;
		Destroy(gameObject);
	}
	
	public void SetConnectionWithObject(GameObject target)
	{
		// Only the first connection is kept; later ones are ignored until
		// DestroyConnectionWithObject clears it with that same object.
		if(connectionFirst == null)
		{
			connectionFirst = target;
		}
	}
	
	public bool CheckConnection(GameObject target)
	{
		return target == connectionFirst;
	}
	
	public void AnimateToPosition(Vector3 targetPosition)
	{
		shouldMove = true;
		shakeStarted = false;
		this.targetPosition = targetPosition;
	}
	
	IEnumerator MakeAnimation(float time)
    {
		float step = 1.0f / time;
		float i = 0;
		while(i <= 1)
		{
			i += step * Time.deltaTime;
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, targetPosition, i);			
			yield return new WaitForSeconds(step * Time.deltaTime);
			float epsilon = sprRenderer.bounds.size.y / 20;
			bool shouldShake = gameObject.transform.position.y - epsilon <= targetPosition.y;
			if(shouldShake)
			{
				gameObject.transform.position = targetPosition;
				shakeStarted = true;
				Shake();
				break;
			}
		}
    }
	
}
