using UnityEngine;

/// <summary>
/// The close icon of the ad SDK's banner: a tap on it hides the ads container.
/// </summary>
public class CloseSpriteScript : MonoBehaviour
{
    public Camera adsCamera;

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && GetComponent<Collider2D>().OverlapPoint(adsCamera.ScreenToWorldPoint(Input.mousePosition)))
        {
            adsCamera.gameObject.SetActive(false);
        }
    }
}
