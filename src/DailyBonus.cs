/*
 * Runs the daily login bonus from shared static state. GetInfoFromServer reads the player's last
 * entry date and streak index, and clears both after a gap of more than one day. It then lights
 * the collected boxes and opens the bonus menu when IsShouldShowBonus holds. GetBonus advances the
 * streak, writes the date and streak back to the server, adds that day's coin reward and plays the
 * coin shower.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonus : MonoBehaviour
{
    // Data
    Dictionary<SeriesEnters?, int> rewards = new Dictionary<SeriesEnters?, int>
    {
        { SeriesEnters.Day1, 50 },
        { SeriesEnters.Day2, 100 },
        { SeriesEnters.Day3, 150 },
        { SeriesEnters.Day4, 200 },
        { SeriesEnters.Day5, 250 },
        { SeriesEnters.DayFinal, 300 }
    };
    /// <summary>
    /// Starts as the default DateTime, not null, until GettingInfo replaces it with the server
    /// value.
    /// </summary>
    public static DateTime? latestEnter = default(DateTime);
    public static SeriesEnters? entersSeries = null;
    public static bool IsShouldShowBonus
    {
        // Needs a known network time, and either no entry or an entry exactly one calendar day
        // earlier. Comparing dates alone means an entry at 23:59 followed by a check at 00:01
        // counts as one day.
        get => NetworkTime.DateCurrent != null && (latestEnter == null || (((DateTime)NetworkTime.DateCurrent).Date - ((DateTime)latestEnter).Date).Days == 1);
    }

    // Instance
    public static DailyBonus Instance { get; private set; }

    // Sprites
    public Sprite boxDefaultSprite;
    public Sprite boxShadowSprite;
    public Sprite boxUnlockedSprite;
    public Sprite coinsUnlockedSprite;

    // Objects
    public Image[] boxes;
    public ParticleSystem coinsShower;

    // Runtime
    public enum SeriesEnters
    {
        Day1,
        Day2,
        Day3,
        Day4,
        Day5,
        DayFinal
    }

    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Technical.SingletonCloneCreated(this);
    }

    public void GetBonus()
    {
        // Update data
        if (entersSeries == null)
            entersSeries = SeriesEnters.Day1;
        else if (entersSeries != null && (int)entersSeries < 5)
            entersSeries = entersSeries + 1;
        latestEnter = NetworkTime.DateCurrent;
        SendInfoToServer();

        // Complete the action
        GameData.Coins += rewards[entersSeries];
        CoinsShowerPlay();
        UI.ShowMenu(UI.Menu.Game);
    }
    private void CoinsShowerPlay()
    {
        coinsShower.gameObject.SetActive(true);
        // Stopping and rewinding makes a repeated shower replay from its start.
        coinsShower.Stop();
        coinsShower.time = 0;
        coinsShower.Play();
        MusicManager.Instance.PlaySFX(MusicManager.Sfx.CoinsShower);
    }

    public void GetInfoFromServer()
    {
        CoroutinesManager.Instance.StartCoroutine(GettingInfo());
    }

    private IEnumerator GettingInfo()
    {
        // Without a player id there is no server path, so nothing is loaded and the bonus menu
        // stays hidden.
        if (GameData.playerId == null)
            yield break;
        string dailyBonusServerPath = "users/" + GameData.playerId;
        FirebaseDatabaseScript.ReadRequest<string> readRequestLatestEnter = new FirebaseDatabaseScript.ReadRequest<string>(dailyBonusServerPath, "latestEnter");
        FirebaseDatabaseScript.ReadRequest<string> readRequestEntersSeries = new FirebaseDatabaseScript.ReadRequest<string>(dailyBonusServerPath, "entersSeries");

        yield return FirebaseDatabaseScript.ReadValue(readRequestLatestEnter);
        yield return FirebaseDatabaseScript.ReadValue(readRequestEntersSeries);

        latestEnter = Technical.ConvertDateStringToDateTime(readRequestLatestEnter?.value);
        // A missing or empty string means no streak; otherwise the number becomes the enum index.
        int? entersSeriesNumber = (readRequestEntersSeries?.value == null || readRequestEntersSeries.value == string.Empty) ? (int?)null : Convert.ToInt32(readRequestEntersSeries.value);
        entersSeries = (SeriesEnters?)entersSeriesNumber;
        // A gap of two or more days starts the streak again, as if there were no entry.
        DateTime? dateCurrent = NetworkTime.DateCurrent;
        if (latestEnter != null && dateCurrent != null && (((DateTime)dateCurrent).Date - ((DateTime)latestEnter).Date).Days > 1)
        {
            latestEnter = null;
            entersSeries = null;
        }
        if (entersSeries == null)
            boxes[0].sprite = boxShadowSprite;
        else
        {
            // The box after the last one collected gets the shadow and grows by 17% on each axis.
            // For example, Day2 (index 1) shadows box 2 and unlocks boxes 0 and 1.
            Image boxShadow = boxes[(int)entersSeries + 1];
            boxShadow.sprite = boxShadowSprite;
            boxShadow.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, boxShadow.rectTransform.sizeDelta.x * 1.17f);
            boxShadow.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, boxShadow.rectTransform.sizeDelta.y * 1.17f);

            for (int i = 0; i < (int)entersSeries + 1; i++)
            {
                boxes[i].sprite = boxUnlockedSprite;
                boxes[i].transform.Find("CoinsImage").GetComponent<Image>().sprite = coinsUnlockedSprite;
            }
        }

        Technical.Console("Latest enter: " + latestEnter + "   Enters series: " + entersSeries);
        if (IsShouldShowBonus)
            UI.ShowMenu(UI.Menu.DailyBonus);
    }
    private void SendInfoToServer()
    {
        string dailyBonusServerPath = "users/" + GameData.playerId;
        // Null values are written as empty strings, which GettingInfo reads back as null.
        FirebaseDatabaseScript.WriteRequest<string> writeRequestLatestEnter = new FirebaseDatabaseScript.WriteRequest<string>(dailyBonusServerPath + "/latestEnter", latestEnter == null ? string.Empty : Technical.ConvertDateTimeToDateString((DateTime)latestEnter), false);
        FirebaseDatabaseScript.WriteRequest<string> writeRequestEntersSeries = new FirebaseDatabaseScript.WriteRequest<string>(dailyBonusServerPath + "/entersSeries", entersSeries == null ? string.Empty : ((int)entersSeries).ToString(), false);
        FirebaseDatabaseScript.WriteValue(writeRequestLatestEnter);
        FirebaseDatabaseScript.WriteValue(writeRequestEntersSeries);
    }
}
