using UnityEngine;

/// <summary>
/// The full-screen banner of the ad SDK: a tap on it opens the advertised app's store page and
/// closes the ad.
/// </summary>
public class AdSpriteScript : MonoBehaviour
{
    public Camera adsCamera;

    public string UrlSchema;

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && GetComponent<Collider2D>().OverlapPoint(adsCamera.ScreenToWorldPoint(Input.mousePosition)))
        {
            Application.OpenURL("market://details?id=" + UrlSchema);
            adsCamera.gameObject.SetActive(false);
        }
    }
}
