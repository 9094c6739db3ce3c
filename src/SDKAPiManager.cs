/*
 * Runs a singleton that keeps an ad-banner config in sync with a web service and shows the next
 * ad, either a local native banner or an AdMob fallback. CheckConfig starts a chain of callbacks:
 * a version check, then a config fetch that is saved to disk, then one link request per native
 * banner, and finally image downloads saved as PNG files. Every request runs as a coroutine in
 * GetServiceResponse. It subscribes the given callback to HttpResponse and fires it, and each
 * callback unsubscribes itself first. ShowNextAd rotates through the banners using an index kept
 * in PlayerPrefs, and builds its display objects lazily through adsContainer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Runtime.Serialization.Formatters.Binary;

public class SDKAPiManager : MonoBehaviour
{
    /// URL for checking new version of app configs
    public string domainWebServiceUrl = "http://staging.adservice.example/api/Values";
    /// <summary>
    /// Each endpoint suffix is appended to domainWebServiceUrl to form the full request URL.
    /// </summary>
    public string checkForUpdateUrl = "/CheckForUpdateFormPost";
    public string getConfigUrl = "/GetConfigByApplicationIdFormPost";
    public string getBannerUrl = "/GetImageFormPost";


    /// <summary>
    /// PlayerPrefs key under which the rotation index survives between sessions.
    /// </summary>
    private const string nextAdIndexKey = "NextAdIndex";
    /// <summary>
    /// Set in Awake to the persistent data path plus AdsBanner/config.dat; it stays empty until
    /// then.
    /// </summary>
    private string configFilePath = string.Empty;
    public string ApplicationId;

    /// <summary>
    /// The single surviving instance; Awake destroys any later copy, and most members read state
    /// through it.
    /// </summary>
    public static SDKAPiManager manager;

    /// a flag represent that the app is checking for new configs
    public bool wentToCheck = false;

    /// the config of current version of SDK
    public ApplicationsConfig appConfig;

    /// a list that contain banners path on the web
    public IList<string> bannersURLs;

    /// indicates the orientation of current app
    public Orientation orientation;

    /// <summary>
    /// Raised for AdMob banners, when there are no banners, and when a native banner's image file
    /// is missing.
    /// </summary>
    public event AdmobHandler ShowAdMob;

    /// <summary>
    /// Accumulates the pending response callback; GetServiceResponse adds it and each callback
    /// removes itself before running.
    /// </summary>
    private event HttpResponseHandler HttpResponse;

    /// <summary>
    /// Drives the two later download stages: GetBannersLink and then GetBanner subscribe, fire, and
    /// unsubscribe themselves.
    /// </summary>
    private event GetBannerHandler GetBannerRequest;

    /// <summary>
    /// Both objects are assigned only inside the adsContainer getter, so that getter must run
    /// before they are used.
    /// </summary>
    private GameObject currentSprite;
    private GameObject closeIcon;

    private int nextAdIndex = 0;

    /// <summary>
    /// Set in GetServiceResponse just before the callback fires; it is the position among native
    /// banners, not among all banners.
    /// </summary>
    private int nextBannerIndex = 0;

    private static GameObject _adsContainer;

    /// <summary>
    /// Builds the ad display the first time it is read and caches it; the container starts
    /// inactive, and ShowNextAd activates it.
    /// </summary>
    private static GameObject adsContainer
    {
        get
        {
            if (_adsContainer == null)
            {
                lock (lockObject)
                {
                    // creating container
                    _adsContainer = new GameObject("AdsContainer");
                    _adsContainer.SetActive(false);
                    _adsContainer.transform.localPosition = new Vector3(0, 0, 1);

                    DontDestroyOnLoad(_adsContainer);

                    // adding camera to container
                    var adsCamera = _adsContainer.AddComponent<Camera>();
                    // Orthographic size 1 makes the view 2 world units tall, which the sprite's
                    // pixels-per-unit in ShowNextAd relies on.
                    adsCamera.orthographicSize = 1;
                    adsCamera.backgroundColor = Color.black;
                    adsCamera.isOrthoGraphic = true;
                    // Depth 10 draws this camera after cameras with lower depth, so the ad covers
                    // the game view.
                    adsCamera.depth = 10;
                    adsCamera.nearClipPlane = 0;
                    adsCamera.farClipPlane = 0.5f;

                    // creating AdsView game object
                    GameObject adsView = new GameObject("AdsView");
                    adsView.AddComponent<SpriteRenderer>();
                    var adsScript = adsView.AddComponent<AdSpriteScript>();
                    adsScript.adsCamera = adsCamera;
                    adsView.transform.localPosition = new Vector3(0, 0, 1);

                    // creating CloseIcon object
                    GameObject closeIcon = new GameObject("CloseIcon");
                    // Layer 1 separates the close icon from the default layer the ad sprite uses.
                    closeIcon.layer = 1;
                    var closeScript = closeIcon.AddComponent<CloseSpriteScript>();
                    closeScript.adsCamera = adsCamera;
                    SpriteRenderer closeSprite = closeIcon.AddComponent<SpriteRenderer>();
                    // Sorting order 1 draws the icon above the ad sprite, which stays at order 0.
                    closeSprite.sortingOrder = 1;
                    closeSprite.sprite = Resources.Load("AdsBanner/close", typeof(Sprite)) as Sprite;

                    CircleCollider2D closeCollider = closeIcon.AddComponent<CircleCollider2D>();
                    // Radius is set to the sprite's full width, so the touch area is larger than
                    // the drawn icon.
                    closeCollider.radius = closeSprite.renderer.bounds.size.x;
                    // add event system for sending touch event to close icon
                    var eventSystemObj = FindObjectOfType(typeof(EventSystem)) as EventSystem;
                    if (eventSystemObj == null)
                    {
                        GameObject eventSysObj = new GameObject("EventSystem");
                        eventSysObj.AddComponent<EventSystem>();
                        eventSysObj.AddComponent<StandaloneInputModule>();
                    }

                    // Reaches through the static manager, so this getter needs Awake to have set
                    // manager first.
                    manager.currentSprite = adsView;
                    manager.closeIcon = closeIcon;
                    adsView.transform.SetParent(adsCamera.transform);
                    closeIcon.transform.SetParent(adsCamera.transform);
                }
            }
            return _adsContainer;
        }
    }

    /// <summary>
    /// Awake seeds the stored index with 0 on first run, makes sure the banner folder exists, then
    /// keeps this instance as the persistent singleton and loads any saved config.
    /// </summary>
    private void Awake()
    {
        if (!PlayerPrefs.HasKey(nextAdIndexKey))
        {
            PlayerPrefs.SetInt(nextAdIndexKey, 0);
            PlayerPrefs.Save();
        }
        nextAdIndex = PlayerPrefs.GetInt(nextAdIndexKey);

        configFilePath = Application.persistentDataPath + "/AdsBanner/config.dat";
        DirectoryInfo di = new DirectoryInfo(Application.persistentDataPath + "/AdsBanner/");
        if (!di.Exists)
        {
            di.Create();
        }

        if (manager == null)
        {
            // The same lock is also used by the adsContainer getter.
            lock (lockObject)
            {
                DontDestroyOnLoad(gameObject);
                manager = this;
                bannersURLs = new List<string>();
                manager.LoadConfig();
            }
        }
        else if (manager != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Ignores repeat calls while a check is running; the flag is cleared on a request error, on a
    /// "no update" answer, or after banner downloads start.
    /// </summary>
    public void CheckConfig()
    {

        if (manager.wentToCheck)
        {
            return;
        }

        manager.wentToCheck = true;
        CheckConfigChanges();
    }

    /// <summary>
    /// Sends the current ConfigVersion, so the caller needs appConfig loaded before checking.
    /// </summary>
    private void CheckConfigChanges()
    {
        string url = domainWebServiceUrl + checkForUpdateUrl;

        Hashtable form = new Hashtable();
        form["ApplicationId"] = ApplicationId;
        form["ConfigVersion"] = manager.appConfig.ConfigVersion;

        HttpRequestHelper(form, url, CheckUpdateResponse);
    }

    private void GetConfigByAppID()
    {
        Hashtable form = new Hashtable();
        form["ApplicationId"] = ApplicationId;



        string url = domainWebServiceUrl + getConfigUrl;

        HttpRequestHelper(form, url, GetConfigResponse);
    }

    /// <summary>
    /// Adds a null placeholder for each native banner before sending its request and passes that
    /// slot's index along. The slot is filled in GetBannerLinkResponse, and downloads start only
    /// when no nulls remain.
    /// </summary>
    private void GetBannersLink()
    {
        GetBannerRequest -= GetBannersLink;
        bannersURLs.Clear();
        foreach (var config in manager.appConfig.banners)
        {
            if (config.AppType == (int)TypeOfApp.Native)
            {
                string url = domainWebServiceUrl + getBannerUrl;

                Hashtable form = new Hashtable();
                form["BannerName"] = config.BannerName;
                form["Language"] = GetDeviceLanguageCode();
                form["ImageSize"] = CalculateFactor();
                form["Orientation"] = (int)orientation;

                bannersURLs.Add(null);
                HttpRequestHelper(form, url, GetBannerLinkResponse, bannersURLs.Count - 1);
            }
        }
    }

    /// <summary>
    /// Starts one image download per collected URL, passing i so GetBannerResponse can match each
    /// image to its native banner.
    /// </summary>
    private void GetBanner()
    {
        GetBannerRequest -= GetBanner;
        for (int i = 0; i < bannersURLs.Count; i++)
        {
            HttpRequestHelper(bannersURLs[i], GetBannerResponse, false, i);
        }
        manager.wentToCheck = false;
    }

    /// <summary>
    /// Does nothing if the file is missing, a check is in progress, or a config with banners is
    /// already in memory.
    /// </summary>
    private void LoadConfig()
    {
        if (!File.Exists(configFilePath) || manager.wentToCheck || (manager.appConfig != null && manager.appConfig.banners.Count > 0))
            return;

        BinaryFormatter bf = new BinaryFormatter();

        using (Stream input = File.Open(configFilePath, FileMode.Open))
        {
            manager.appConfig = (ApplicationsConfig)bf.Deserialize(input);
        }
    }

    private void Save(object data, string path)
    {

        BinaryFormatter bf = new BinaryFormatter();

        using (Stream output = File.Create(path))
        {
            bf.Serialize(output, data);
        }
    }

    /// <summary>
    /// A trailing separator is added to the folder first, so "/x/AdsBanner" does not accept
    /// "/x/AdsBannerOther/a.png". GetFullPath resolves ".." segments before the prefix test.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.Ordinal);
    }

    /// <summary>
    /// Any existing file is removed before the new bytes are written.
    /// </summary>
    private void SaveImage(byte[] image, string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        File.WriteAllBytes(path, image);
    }

    /// <summary>
    /// After a 1.2 second delay, picks the banner at the stored index and wraps it to 0 when it is
    /// past the end. For example, with 3 banners a stored 3 becomes 0. The index is saved one past
    /// the shown banner, so the next call moves on.
    /// </summary>
    public IEnumerator ShowNextAd()
    {
        yield return new WaitForSeconds(1.2f);
        if (manager.appConfig.banners.Count > 0)
        {
            nextAdIndex = PlayerPrefs.GetInt(nextAdIndexKey);
            if (nextAdIndex >= manager.appConfig.banners.Count)
            {
                nextAdIndex = 0;
            }

            // If the app this banner advertises is already installed, the rotation jumps to
            // another banner and saves the new position.
            if (AdListener.Instance().CheckIfAppInstalled(manager.appConfig.banners[nextAdIndex].UrlSchema))
            {
                nextAdIndex = FindNotInstalledNextAppIndex();
                if (nextAdIndex == -1)
                {
                    yield break;
                }

                PlayerPrefs.SetInt(nextAdIndexKey, nextAdIndex);
                PlayerPrefs.Save();
            }


            if (manager.appConfig.banners[nextAdIndex].AppType == (int)TypeOfApp.Admob)
            {
                manager.ShowAdMob();

                nextAdIndex++;
                PlayerPrefs.SetInt(nextAdIndexKey, nextAdIndex);
                PlayerPrefs.Save();
            }
            else
            {
                // Reading the property forces the display objects to exist, so currentSprite and
                // closeIcon are set below.
                var data = adsContainer;

                var adsScript = currentSprite.GetComponent<AdSpriteScript>();
                adsScript.UrlSchema = manager.appConfig.banners[nextAdIndex].UrlSchema;

                string bannerFolder = Application.persistentDataPath + "/AdsBanner/";
                string bannerName = manager.appConfig.banners[nextAdIndex].BannerName;
                string bannerPath = bannerFolder + bannerName + ".png";
                // A banner name that resolves outside the folder, or an image that has not been
                // downloaded, is skipped: the index advances and AdMob is shown instead.
                if (!IsInsideFolder(bannerFolder, bannerPath) || !File.Exists(bannerPath))
                {
                    nextAdIndex++;
                    PlayerPrefs.SetInt(nextAdIndexKey, nextAdIndex);
                    PlayerPrefs.Save();
                    manager.ShowAdMob();
                    yield break;
                }


                var adsCamera = adsContainer.GetComponent<Camera>();
                byte[] fileData = File.ReadAllBytes(bannerPath);
                // The 2x2 size is only a starting size; LoadImage resizes the texture to the
                // decoded image.
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(fileData);

                SpriteRenderer adsSprite = manager.currentSprite.GetComponent<SpriteRenderer>();
                // Pixels per unit of height/2 makes any image 2 units tall, filling the camera
                // height. For example, a 640-pixel-high texture uses 320 pixels per unit.
                adsSprite.sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), tex.height / 2);

                BoxCollider2D collider = manager.currentSprite.AddComponent<BoxCollider2D>();

                SpriteRenderer closeSprite = manager.closeIcon.GetComponent<SpriteRenderer>();
                // The collider spans the full view width and the view height minus two close-icon
                // heights. For example, with size 1, aspect 1.5 and an icon 0.2 high, it is 3 by
                // 1.6.
                collider.size = new Vector2(adsCamera.orthographicSize * 2 * adsCamera.aspect,
                                            adsCamera.orthographicSize * 2 - 2 * closeSprite.renderer.bounds.size.y);

                // Places the icon's center half its size in from the top-left corner of the view.
                closeIcon.transform.position = new Vector3(-(adsCamera.orthographicSize * adsCamera.aspect) + closeSprite.renderer.bounds.size.x / 2,
                                                            adsCamera.orthographicSize - closeSprite.renderer.bounds.size.y / 2, 1);

                nextAdIndex++;
                PlayerPrefs.SetInt(nextAdIndexKey, nextAdIndex);
                PlayerPrefs.Save();
                adsContainer.SetActive(true);
            }
        }
        else
        {
            manager.ShowAdMob();
        }
    }

    /// <summary>
    /// Looks from the current index to the end, then from the start, for a banner whose
    /// ApplicationId differs from the current one and whose app is not installed. If none is found,
    /// it raises ShowAdMob and returns -1.
    /// </summary>
    private int FindNotInstalledNextAppIndex()
    {
        for (int i = nextAdIndex; i < manager.appConfig.banners.Count; i++)
        {
            if (manager.appConfig.banners[i].ApplicationId != manager.appConfig.banners[nextAdIndex].ApplicationId
                && !AdListener.Instance().CheckIfAppInstalled(manager.appConfig.banners[i].UrlSchema))
            {
                return i;
            }
        }

        for (int i = 0; i < manager.appConfig.banners.Count; i++)
        {
            if (manager.appConfig.banners[i].ApplicationId != manager.appConfig.banners[nextAdIndex].ApplicationId
                && !AdListener.Instance().CheckIfAppInstalled(manager.appConfig.banners[i].UrlSchema))
            {
                return i;
            }
        }

        ShowAdMob();
        return -1;
    }

    /// <summary>
    /// Waits for the request and logs any error, clearing the check flag. Otherwise it decodes the
    /// body as JSON or loads it as a texture, then fires HttpResponse with the result.
    /// </summary>
    private IEnumerator GetServiceResponse(WWW www, HttpResponseHandler callback, bool parseJson = true, int bannerIndex = 0)
    {
        yield return www;

        // check for errors
        if (www.error != null)
        {
            Debug.Log("WWW Error: " + www.error);
            manager.wentToCheck = false;
        }
        else
        {
            while (!www.isDone) yield return new WaitForSeconds(0.01f);

            // Subscribing here, not when the request is sent, keeps the callback off the event
            // until its own response is ready to be delivered.
            HttpResponse += callback;

            System.Object result = null;

            if (parseJson)
            {
                result = JSON.JsonDecode(www.text);
            }
            else
            {
                Texture2D texture = new Texture2D(960, 640);
                www.LoadImageIntoTexture(texture);
                result = texture;
            }

            // the banner that this request was for, whatever order the responses come in
            nextBannerIndex = bannerIndex;
            HttpResponse(result);
        }
    }

    /// <summary>
    /// Expects a JSON boolean; true fetches the full config, false ends the check.
    /// </summary>
    private void CheckUpdateResponse(System.Object response)
    {
        HttpResponse -= CheckUpdateResponse;
        var result = (bool)response;
        if (result)
        {
            GetConfigByAppID();
        }
        else
        {
            manager.wentToCheck = false;
        }
    }

    /// <summary>
    /// Finds the native banner at the same position used when the URLs were collected, and writes
    /// its image as BannerName.png in the banner folder.
    /// </summary>
    private void GetBannerResponse(System.Object response)
    {
        HttpResponse -= GetBannerResponse;
        var texture = (Texture2D)response;

        string bannerFolder = Application.persistentDataPath + "/AdsBanner/";
        var nativeBanner = manager.appConfig.banners.Where(x => x.AppType == (int)TypeOfApp.Native).ElementAt(nextBannerIndex);
        string path = bannerFolder + nativeBanner.BannerName + ".png";
        if (IsInsideFolder(bannerFolder, path))
        {
            manager.SaveImage(texture.EncodeToPNG(), path);
        }
        else
        {
            Debug.Log("Banner path outside of banner folder: " + nativeBanner.BannerName);
        }
    }

    /// <summary>
    /// Only the "Url" key is read and stored into the slot for this response; other keys are
    /// ignored.
    /// </summary>
    private void GetBannerLinkResponse(System.Object response)
    {
        HttpResponse -= GetBannerLinkResponse;
        var banner = (Hashtable)response;
        foreach (DictionaryEntry item in banner)
        {
            switch (item.Key.ToString())
            {
                case "Url":
                    bannersURLs[nextBannerIndex] = item.Value.ToString();
                    break;
                default:
                    break;
            }
        }

        // The last missing URL triggers the download stage. Until then, each response just fills
        // its own slot.
        if (!bannersURLs.Contains(null))
        {
            GetBannerRequest += GetBanner;
            GetBannerRequest();
        }
    }

    /// <summary>
    /// Rebuilds the config from the decoded JSON, ignoring unknown keys and keeping banners in
    /// server order. It then saves the config to disk and starts the banner link stage; a null
    /// response leaves the old config in place.
    /// </summary>
    private void GetConfigResponse(System.Object response)
    {
        HttpResponse -= GetConfigResponse;
        var config = (Hashtable)response;
        if (config == null)
            return;

        appConfig = new ApplicationsConfig();


        foreach (DictionaryEntry item in config)
        {
            switch (item.Key.ToString())
            {
                case "ConfigVersion":
                    appConfig.ConfigVersion = float.Parse(item.Value.ToString());
                    break;
                case "banners":
                    var banners = (ArrayList)item.Value;
                    foreach (var banner in banners)
                    {
                        var currentBanner = (Hashtable)banner;
                        var bannerInfo = new BannerInfo();
                        foreach (DictionaryEntry info in currentBanner)
                        {
                            switch (info.Key.ToString())
                            {
                                case "ApplicationId":
                                    // The Guid constructor throws if the value is not a valid GUID
                                    // string.
                                    bannerInfo.ApplicationId = new Guid(info.Value.ToString());
                                    break;
                                case "GroupId":
                                    bannerInfo.GroupId = new Guid(info.Value.ToString());
                                    break;
                                case "Priority":
                                    bannerInfo.Priority = int.Parse(info.Value.ToString());
                                    break;
                                case "BannerName":
                                    bannerInfo.BannerName = info.Value.ToString();
                                    break;
                                case "UrlSchema":
                                    bannerInfo.UrlSchema = info.Value.ToString();
                                    break;
                                case "ItunesLink":
                                    bannerInfo.ItunesLink = info.Value.ToString();
                                    break;
                                case "AppType":
                                    bannerInfo.AppType = int.Parse(info.Value.ToString());
                                    break;
                                default:
                                    break;
                            }
                        }
                        appConfig.banners.Add(bannerInfo);
                    }
                    break;
                default:
                    break;
            }
        }

        manager.Save(manager.appConfig, configFilePath);

        GetBannerRequest += GetBannersLink;
        GetBannerRequest();
    }

    /// <summary>
    /// Fires the event only when something is subscribed, avoiding a null invocation.
    /// </summary>
    private void OnGetBannerRequest()
    {
        if (GetBannerRequest != null)
        {
            GetBannerRequest();
        }
    }

    private void OnHttpResponse(System.Object response)
    {
        if (HttpResponse != null)
        {
            HttpResponse(response);
        }
    }

    // create Http request with hashtable body
    private void HttpRequestHelper(Hashtable formBody, string url, HttpResponseHandler callback, int bannerIndex = 0)
    {
        var form = new WWWForm();
        var headers = form.headers;
        headers["Content-Type"] = "application/json";

        string jsonString = JSON.JsonEncode(formBody);

        byte[] body = Encoding.UTF8.GetBytes(jsonString);
        WWW www = new WWW(url, body, headers);


        StartCoroutine(GetServiceResponse(www, callback, true, bannerIndex));
    }

    /// <summary>
    /// Sends a GET for an already-built URL after escaping characters not allowed in a URI;
    /// convertFromJson false makes the response a texture.
    /// </summary>
    private void HttpRequestHelper(string url, HttpResponseHandler callback, bool convertFromJson, int bannerIndex)
    {
        url = Uri.EscapeUriString(url);
        var www = new WWW(url);
        StartCoroutine(GetServiceResponse(www, callback, convertFromJson, bannerIndex));
    }

    /// <summary>
    /// Maps five system languages to the codes sent to the service, and any other language falls
    /// back to "en-us".
    /// </summary>
    private string GetDeviceLanguageCode()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                return "en-us";
            case SystemLanguage.Russian:
                return "ru";
            case SystemLanguage.German:
                return "ge";
            case SystemLanguage.French:
                return "fr";
            case SystemLanguage.Italian:
                return "it";
            default:
                return "en-us";
        }
    }

    /// <summary>
    /// Chooses an image size code from the ads camera's aspect ratio, checking the highest
    /// thresholds first. Landscape 1.6 gives FourThree and 1.2 gives OneTwo; portrait 0.7 gives
    /// OneOne and 0.5 falls through to OneTwo. Reading adsContainer here also builds the display
    /// objects.
    /// </summary>
    private int CalculateFactor()
    {
        var adsCamera = adsContainer.GetComponent<Camera>();
        if (adsCamera.aspect > 1)//landscape mode
        {
            if (adsCamera.aspect >= 1.7) // 1.7777777777
            {
                return (int)ImageFactor.FourFive;
            }
            else if (adsCamera.aspect >= 1.65) // 1.68
            {
                return (int)ImageFactor.TowFive;
            }
            else if (adsCamera.aspect >= 1.6) // 1.6
            {
                return (int)ImageFactor.FourThree;
            }
            else if (adsCamera.aspect >= 1.5) // 1.5
            {
                return (int)ImageFactor.OneOne;
            }
            else if (adsCamera.aspect >= 1.33) // 1.33
            {
                return (int)ImageFactor.OneTwo;
            }
            else
            {
                return (int)ImageFactor.OneTwo;
            }
        }
        else // portrait mode
        {
            if (adsCamera.aspect >= 0.74) // 0.7511333103287497
            {
                return (int)ImageFactor.OneTwo;
            }
            else if (adsCamera.aspect >= 0.66) // 0.66
            {
                return (int)ImageFactor.OneOne;
            }
            else if (adsCamera.aspect >= 0.62) // 0.6200000000
            {
                return (int)ImageFactor.FourThree;
            }
            else if (adsCamera.aspect >= 0.6) // 0.6
            {
                return (int)ImageFactor.TowFive;
            }
            else if (adsCamera.aspect >= 0.56) // 0.56
            {
                return (int)ImageFactor.FourFive;
            }

            return (int)ImageFactor.OneTwo;
        }
    }

    public delegate void AdmobHandler();

    private delegate void GetBannerHandler();
    /// <summary>
    /// Callbacks receive the decoded JSON object or the loaded Texture2D, depending on the request.
    /// </summary>
    private delegate void HttpResponseHandler(System.Object response);

    /// <summary>
    /// Shared by the adsContainer getter and the singleton setup in Awake.
    /// </summary>
    static object lockObject = new object();
}
