/*
 * Drives the daily challenge menu. It shows crown totals and marks each day of the current
 * calendar month from the player's daily record in the Firebase database. It also previews whether
 * a chosen day is solved and starts that day's game from a date-based number. Start only prepares
 * the refresh iterator; RefreshDaily runs it through CoroutinesManager. ChooseDay must set
 * selectedDay before StartDailyGame uses it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Daily : MonoBehaviour
{
    // Instance
    public static Daily Instance { get; private set; }

    // Ingame data
    private int selectedDay;

    // Ingame objects
    public Text dateText;
    public Text isSolvedText;
    private int _crownsAllTime;
    private int _crownsMonth;
    public Text crownsAllTimeText;
    public Text crownsMonthText;
    /// <summary>
    /// Both setters also write the value to their Text, so those references must be set before any
    /// assignment.
    /// </summary>
    public int CrownsAllTime
    {
        get => _crownsAllTime; set
        {
            _crownsAllTime = value;
            crownsAllTimeText.text = _crownsAllTime.ToString();
        }
    }
    public int CrownsMonth
    {
        get => _crownsMonth; set
        {
            _crownsMonth = value;
            crownsMonthText.text = _crownsMonth.ToString();
        }
    }

    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Technical.SingletonCloneCreated(this);
    }
    private void Start()
    {
        CoroutinesManager.Instance.dailyChallengeRefresher = RefreshDailyServer();
    }

    public void StartDailyGame()
    {
        UI.ShowMenu(UI.Menu.Game);
        Calendar.Instance.dateCurrent = new DateTime(Calendar.Instance.dateCurrent.Year, Calendar.Instance.dateCurrent.Month, selectedDay);
        // For year Y, month 3 and day 5, this gives 12Y + 93 + 5 = 12Y + 98. Game.StartGame
        // receives that as its data.
        int data = Calendar.Instance.dateCurrent.Year * 12 + Calendar.Instance.dateCurrent.Month * 31 + Calendar.Instance.dateCurrent.Day;
        Game.Instance.StartGame(data, true, true, false);
    }
    public void RefreshDaily()
    {
        CoroutinesManager.Instance.StopCoroutine(CoroutinesManager.Instance.dailyChallengeRefresher);
        // A fresh iterator, as a finished or stopped one can't run from the start again.
        CoroutinesManager.Instance.dailyChallengeRefresher = RefreshDailyServer();
        CoroutinesManager.Instance.StartCoroutine(CoroutinesManager.Instance.dailyChallengeRefresher);
    }

    private IEnumerator RefreshDailyServer()
    {
        // Refresh days
        DateTime counterDate = Calendar.Instance.dateCurrent;
        CrownsMonth = 0;
        // The all-time crowns are read before the daily record; each wait finishes before the next
        // read starts.
        yield return GetCrowns();
        FirebaseDatabaseScript.ReadRequest<Dictionary<string, object>> databaseRequest = new FirebaseDatabaseScript.ReadRequest<Dictionary<string, object>>
            ("users/" + GameData.playerId, "daily");
        yield return FirebaseDatabaseScript.ReadValue(databaseRequest);

        for (int i = 1; i <= Calendar.Instance.activeDays; i++)
        {
            // Keys have the form year-month-day, with only the day padded to two digits. A day
            // missing from an existing record shows as a plain day. If the whole record is null,
            // no day's mode changes.
            if (databaseRequest.value != null && !databaseRequest.value.ContainsKey(counterDate.Year + "-" + counterDate.Month + "-" + Technical.TwoDigitNumber(i)))
            {
                Calendar.Instance.days[i - 1].SetMode(Day.Mode.Day);
                continue;
            }

            // counterDate keeps the year and month and moves its day to i.
            counterDate = new DateTime(counterDate.Year, counterDate.Month, i);
            Debug.Log(i + "  " + (databaseRequest.value == null ? null : databaseRequest.value));
            if (databaseRequest.value != null)
            {
                bool isOnTimeInfo = (bool)(((Dictionary<string, object>)databaseRequest.value[counterDate.Year + "-" + counterDate.Month + "-" + Technical.TwoDigitNumber(i)])["isOnTime"]);
                // A solved day not on time shows as a win. An on-time one falls through to a crown
                // and adds 1 to the month's count.
                if (!isOnTimeInfo)
                {
                    Calendar.Instance.days[i - 1].SetMode(Day.Mode.Win);
                    continue;
                }
                else
                {
                    if (!isOnTimeInfo)
                        continue;
                }
                Calendar.Instance.days[i - 1].SetMode(Day.Mode.Crown);
                CrownsMonth += 1;
            }
        }
    }

    private IEnumerator GetCrowns()
    {
        string crownsCountPath = "users/" + GameData.playerId;
        FirebaseDatabaseScript.ReadRequest<string> readRequestInt = new FirebaseDatabaseScript.ReadRequest<string>(crownsCountPath, "crowns");
        yield return FirebaseDatabaseScript.ReadValue(readRequestInt);
        Debug.Log(readRequestInt.value);
        // Convert.ToInt32 turns a null string into 0, and a non-numeric one throws.
        CrownsAllTime = Convert.ToInt32(readRequestInt.value);
    }

    public void ChooseDay(int day)
    {
        // For preview
        selectedDay = day;
        dateText.text = ((Calendar.Month)Calendar.Instance.dateCurrent.Month).ToString() + " " + day;
        DateTime date = new DateTime(Calendar.Instance.dateCurrent.Year, Calendar.Instance.dateCurrent.Month, day);
        // The preview read runs on this component, apart from the refresh coroutine.
        StartCoroutine(GetDailyData(date));
    }

    private IEnumerator GetDailyData(DateTime date)
    {
        // For preview
        FirebaseDatabaseScript.ReadRequest<bool?> databaseRequest = new FirebaseDatabaseScript.ReadRequest<bool?>
            ("daily/" + Technical.ConvertDateTimeToDateString(date) + "/users/" + GameData.playerId, "isOnTime");
        yield return FirebaseDatabaseScript.ReadValue(databaseRequest);
        Debug.Log(databaseRequest.value);
        // Any stored flag, true or false, means the player has an entry for that day; only a
        // missing value counts as unsolved.
        if (databaseRequest.value == true || databaseRequest.value == false)
            isSolvedText.text = "Solved";
        else
            isSolvedText.text = "Unsolved";
    }
}
