/*
 * Runs a daily-bonus panel with one slot per day. On enable it works out the active day from
 * PlayerPrefs and the time since the last open, then draws each slot as expired, active or
 * upcoming. Opening and closing go through events and set the game controller's gameOver flag.
 * Claiming the active day grants bombs, rewrites the stored counts and redraws the panel.
 * Extension adds collider and font helpers.
 */
using System;
using AssemblyCSharp;
using UnityEngine;

public class DailyBonusScript : MonoBehaviour
{
    /// <summary>
    /// OnCloseView and OnOpenView each remove their own handler after firing. A caller must
    /// subscribe CloseView or OpenView again before each use, or the call does nothing.
    /// </summary>
    public delegate void CloseViewHandler();
    public delegate void OpenViewHandler();

    public event CloseViewHandler FireCloseView;
    public event OpenViewHandler FireOpenView;

    public GameObject[] dayButtons;

    public GameObject[] bombButtons;

    public GameObject[] dayCountTexts;

    public GameObject[] expiredTexts;

    public GameObject[] multiplyTexts;

    public BombButtonScript bombScript;

    public GameObject SocialButton;

    public GameObject transparentView;

    public GameObject infoIcon;

    public SocialMedia socialMedia;

    public GameObject facebookLike;

    public GameObject vkontakeLike;

    private int dailyBonusDayCount;

    private long lastDayOpened;

    public bool IsOpened;

    public GameController gameController;

    private void OnEnable()
    {
        InitDailyBonusView();
    }

    public void OnCloseView()
    {
        if (FireCloseView != null)
        {
            FireCloseView();
            FireCloseView -= CloseView;
        }
    }

    public void CloseView()
    {
        gameController.tutorialClose += gameController.DisableBackgroundButtons;
        gameController.OntutorialClose(false);
        gameController.gameOver = false;
        transparentView.SetActive(false);
        gameObject.SetActive(false);
        IsOpened = false;
    }

    public void OnOpenView()
    {
        if (FireOpenView != null)
        {
            FireOpenView();
            FireOpenView -= OpenView;
        }
    }

    public void OpenView()
    {
        gameController.gameOver = true;
        bombScript.StopScaling();
        transparentView.SetActive(true);
        gameObject.SetActive(true);
        gameController.tutorialClose += gameController.DisableBackgroundButtons;
        gameController.OntutorialClose(true);
        IsOpened = true;
    }

    /// <summary>
    /// Returns the day index to show as active, advancing or resetting the stored streak by elapsed
    /// time. LastDayOpened must already hold a number, because long.Parse throws on an empty or
    /// non-numeric string.
    /// </summary>
    public int UpdateLastOpenedDate()
    {
        dailyBonusDayCount = PlayerPrefs.GetInt("DailyBonusDay");
        lastDayOpened = long.Parse(PlayerPrefs.GetString("LastDayOpened"));
        TimeSpan timeSpan = new TimeSpan(DateTime.UtcNow.Ticks - lastDayOpened);
        double totalSeconds = timeSpan.TotalSeconds;
        // Between 24 and 48 hours the streak continues. Under 24 hours nothing is changed and the
        // stored day is returned.
        if (totalSeconds >= 86400.0 && totalSeconds < 172800.0)
        {
            lastDayOpened = DateTime.UtcNow.Ticks;
            PlayerPrefs.SetString("LastDayOpened", lastDayOpened.ToString());
            PlayerPrefs.Save();
            // From index 5 the day stops advancing: day 5 sets ExpiredDayCount to 4 and returns 5.
            if (dailyBonusDayCount >= 5)
            {
                PlayerPrefs.SetInt("ExpiredDayCount", dailyBonusDayCount - 1);
                PlayerPrefs.Save();
                return dailyBonusDayCount;
            }
            int expiredDayCount = PlayerPrefs.GetInt("ExpiredDayCount");
            // An unclaimed day stays active: with day 2 and expired 1, 2 >= 2 returns 2. After a
            // claim, expired equals the day, so day 2 with expired 2 advances to 3.
            if (dailyBonusDayCount >= expiredDayCount + 1)
            {
                return dailyBonusDayCount;
            }
            PlayerPrefs.SetInt("ExpiredDayCount", dailyBonusDayCount);
            PlayerPrefs.Save();
            dailyBonusDayCount++;
            PlayerPrefs.SetInt("DailyBonusDay", dailyBonusDayCount);
            PlayerPrefs.Save();
        }
        else if (totalSeconds > 172800.0)
        {
            lastDayOpened = DateTime.UtcNow.Ticks;
            PlayerPrefs.SetString("LastDayOpened", lastDayOpened.ToString());
            PlayerPrefs.Save();
            dailyBonusDayCount = 0;
            PlayerPrefs.SetInt("DailyBonusDay", dailyBonusDayCount);
            PlayerPrefs.Save();
            PlayerPrefs.SetInt("ExpiredDayCount", -1);
            PlayerPrefs.Save();
        }
        return dailyBonusDayCount;
    }

    private void InitDailyBonusView()
    {
        // The social button shows only for a Russian system language when no FacebookLiked key
        // exists. It then uses the VK like graphic instead of the Facebook one.
        if (PlayerPrefs.HasKey("FacebookLiked") || Application.systemLanguage != SystemLanguage.Russian)
        {
            SocialButton.SetActive(false);
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            vkontakeLike.SetActive(true);
            facebookLike.SetActive(false);
        }
        int activeDay = UpdateLastOpenedDate();
        if (activeDay >= 0 && activeDay <= dayButtons.Length - 1)
        {
            int expiredDayCount = PlayerPrefs.GetInt("ExpiredDayCount");
            // Slots 0 through ExpiredDayCount inclusive are expired. A value of -1 skips the loop,
            // while 1 expires slots 0 and 1.
            for (int i = 0; i <= expiredDayCount; i++)
            {
                MakeExpired(dayButtons[i], dayCountTexts[i], expiredTexts[i], multiplyTexts[i], bombButtons[i]);
            }
            if (activeDay > expiredDayCount)
            {
                EnableActiveDay(dayButtons[activeDay], dayCountTexts[activeDay], multiplyTexts[activeDay], expiredTexts[activeDay], bombButtons[activeDay]);
            }
            // Upcoming slots start after the later of the active or last expired slot. Active 2
            // with expired 1 or 2 both give 3.
            int firstUpcomingDay = ((activeDay <= expiredDayCount) ? (expiredDayCount + 1) : (activeDay + 1));
            if (firstUpcomingDay >= dayButtons.Length)
            {
                return;
            }
            for (int j = firstUpcomingDay; j < dayButtons.Length; j++)
            {
                DisableUpComingDay(dayButtons[j], dayCountTexts[j], multiplyTexts[j], bombButtons[j], expiredTexts[j]);
            }
        }
        else
        {
            for (int k = 0; k < dayButtons.Length; k++)
            {
                DisableUpComingDay(dayButtons[k], dayCountTexts[k], multiplyTexts[k], bombButtons[k], expiredTexts[k]);
            }
        }
    }

    /// <summary>
    /// Shows the first child's texture in place of the slot's own and turns off the collider so the
    /// slot cannot be claimed. Each slot needs a UITexture, a first child with a UITexture, and a
    /// collider.
    /// </summary>
    private void MakeExpired(GameObject day, GameObject dayCount, GameObject expiredText, GameObject multiplyText, GameObject bombButton)
    {
        UITexture texture = day.GetComponent<UITexture>();
        texture.enabled = false;
        UITexture childTexture = texture.transform.GetChild(0).GetComponent<UITexture>();
        childTexture.enabled = true;
        dayCount.SetActive(false);
        multiplyText.SetActive(false);
        bombButton.SetActive(false);
        expiredText.SetActive(true);
        day.transform.collider.enabled = false;
    }

    /// <summary>
    /// Greys a slot that cannot be reached yet: collider off, labels and bomb tinted 100/255 per
    /// channel, expired text hidden.
    /// </summary>
    private void DisableUpComingDay(GameObject day, GameObject dayCount, GameObject multiplyText, GameObject bombButton, GameObject expiredText)
    {
        day.transform.collider.enabled = false;
        UITexture texture = day.GetComponent<UITexture>();
        texture.enabled = true;
        UITexture childTexture = texture.transform.GetChild(0).GetComponent<UITexture>();
        childTexture.enabled = false;
        texture.color = Color.grey;
        dayCount.GetComponent<UILabel>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f);
        multiplyText.GetComponent<UILabel>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f);
        multiplyText.transform.GetChild(0).GetComponent<UILabel>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f);
        bombButton.SetActive(true);
        expiredText.SetActive(false);
        dayCount.SetActive(true);
        multiplyText.SetActive(true);
        bombButton.GetComponent<UITexture>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f);
    }

    /// <summary>
    /// Only this method turns a slot's collider on, so only the active day is clickable. Its
    /// parameter order differs from DisableUpComingDay.
    /// </summary>
    private void EnableActiveDay(GameObject day, GameObject dayCount, GameObject multiplyText, GameObject expiredText, GameObject bombButton)
    {
        day.transform.collider.enabled = true;
        UITexture texture = day.GetComponent<UITexture>();
        texture.enabled = true;
        UITexture childTexture = texture.transform.GetChild(0).GetComponent<UITexture>();
        childTexture.enabled = false;
        multiplyText.SetActive(true);
        expiredText.SetActive(false);
        texture.color = new Color(1f, 1f, 1f);
        bombButton.SetActive(true);
        bombButton.GetComponent<UITexture>().color = new Color(1f, 1f, 1f);
        dayCount.SetActive(true);
        dayCount.GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
        multiplyText.GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
        multiplyText.transform.GetChild(0).GetComponent<UILabel>().color = new Color(1f, 1f, 1f);
    }

    /// <summary>
    /// Awards dailyBonusDayCount + 1 bombs, so day 0 gives 1 and day 4 gives 5. It then sets
    /// ExpiredDayCount to the day, so the redraw expires the claimed slot. The stored LastDayOpened
    /// is not rewritten here.
    /// </summary>
    public void DayButtonClick()
    {
        MusicManager.instance.PlayButtonSound();
        infoIcon.SetActive(false);
        bombScript.FireChangeBombCount += bombScript.ChangeBombCount;
        bombScript.OnFireChangeBombCount(dailyBonusDayCount + 1);
        lastDayOpened = DateTime.UtcNow.Ticks;
        PlayerPrefs.SetInt("ExpiredDayCount", dailyBonusDayCount);
        PlayerPrefs.Save();
        PlayerPrefs.SetInt("DailyBonusDay", dailyBonusDayCount);
        PlayerPrefs.Save();
        InitDailyBonusView();
    }

    public void SocialButtonClick()
    {
        socialMedia.LikeUs(0);
        CloseView();
    }
}

public static class Extension
{
    /// <summary>
    /// Sets every collider in the hierarchy to !disable and recurses into every child. Colliders
    /// tagged BombButton change only when disableBomb is true.
    /// </summary>
    public static void DisableColliderRecursively(this Transform transform, bool disable, bool disableBomb = true)
    {
        if (transform.gameObject.collider != null && transform.gameObject.tag != "BombButton" || (transform.gameObject.collider != null && transform.gameObject.tag == "BombButton" && disableBomb))
        {
            transform.gameObject.collider.enabled = !disable;
        }
        foreach (Transform child in transform)
        {
            child.DisableColliderRecursively(disable, disableBomb);
        }
    }

    /// <summary>
    /// Loads the Molot font only for a Russian system language. The as cast yields null if the
    /// asset is missing or is not a Font.
    /// </summary>
    public static void SetFont(this UILabel label)
    {
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            label.trueTypeFont = Resources.Load("Molot", typeof(Font)) as Font;
        }
    }
}
