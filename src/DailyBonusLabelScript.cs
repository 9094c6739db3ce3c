using UnityEngine;

public class DailyBonusLabelScript : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		if(Application.systemLanguage == SystemLanguage.Russian)
		{
			gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 0.01f, gameObject.transform.position.z);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
