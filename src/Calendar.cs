/*
 * Keeps a single Calendar reachable through the static Instance and lays out one month on a fixed
 * array of Day cells. OpenMonth stores the date, counts the days in its month, and shows, numbers
 * and labels each cell. isCurrentMonth compares the stored date's year and month with today's.
 */
using System;
using UnityEngine;

// Daily challenge calendar: shows the days of one month.
public class Calendar : MonoBehaviour
{
    // Instance
    public static Calendar Instance { get; private set; }

    public enum Month { January = 1, February, March, April, May, June, July, August, September, October, November, December }

    public DateTime dateCurrent;
    public int activeDays;
    public Day[] days;

    public bool isCurrentMonth => dateCurrent.Year == DateTime.Today.Year && dateCurrent.Month == DateTime.Today.Month;

    private void Awake()
    {
        // A second Calendar leaves Instance on the first one and is passed to
        // Technical.SingletonCloneCreated.
        if (!Instance)
            Instance = this;
        else
            Technical.SingletonCloneCreated(this);
    }

    // Numbers the month's days and hides the rest
    public void OpenMonth(DateTime date)
    {
        dateCurrent = date;
        // For example, February 2024 gives 29, so cells 30 and 31 are hidden while every cell,
        // hidden or not, still gets its number and label.
        activeDays = DateTime.DaysInMonth(date.Year, date.Month);
        for (int i = 0; i < days.Length; i++)
        {
            days[i].gameObject.SetActive(i < activeDays);
            days[i].number = i + 1;
            days[i].numberText.text = (i + 1).ToString();
        }
    }
}
