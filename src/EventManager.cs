/*
 * Shows only the event buttons whose start and end times enclose the current server time, with a
 * loading screen while the time is fetched. Each time the object is enabled, a coroutine polls
 * ServerTimeGetter until it gets a usable date, compares it with each Events entry's start and
 * end, and switches that entry's button on or off. On disable, buttons and panels are hidden and
 * coroutines stop, so the next enable runs a fresh check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventManager : MonoBehaviour
{

    [SerializeField] DateTimeData currentDate;

    [SerializeField, Tooltip("Store all current and upcoming events here.")] private Events[] events;
    [SerializeField, Tooltip("Store event panels for deactivation on disable.")] private GameObject[] eventPanels;
    [SerializeField] private GameObject loadingScreen;
    [SerializeField] private GameObject noEventText;

    private void OnEnable()
    {
        loadingScreen.SetActive(true);
        StartCoroutine(CheckEventStateCoroutine());
    }

    private void OnDisable()
    {
        DisableAllEventButtons();
        DisableAllEventPanels();
        StopAllCoroutines();
    }

    private void DisableAllEventButtons()
    {
        foreach (var event_ in events)
        {
            event_.eventButton.SetActive(false);
        }
    }

    private void DisableAllEventPanels()
    {
        foreach (var event_ in eventPanels)
        {
            event_.SetActive(false);
        }
    }

    /// <summary>
    /// Coroutine to wait for DateTime data from Server until it returns DateTime
    /// </summary>
    IEnumerator GetDateTimeFromServerCoroutine()
    {
        currentDate = new DateTimeData();

        // Keeps polling once per frame while the returned year is 1, and only moves on once a year
        // other than 1 comes back.
        while (currentDate.year == 1)
        {
            currentDate = new DateTimeData(ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8());
            yield return null;
        }
    }

    /// <summary>
    /// Worker to check the Event States based on the DateTime get from server
    /// </summary>
    private IEnumerator CheckEventStateCoroutine()
    {
        // Waits for the nested time coroutine to finish before any comparison runs.
        yield return StartCoroutine(GetDateTimeFromServerCoroutine());

        bool noEvent = true;
        bool[] active = new bool[events.Length];

        for (var i = 0; i < events.Length; i++)
        {
            DateTime eventStartDateTime = events[i].eventStartDate.ToSystemTime();
            DateTime eventEndDateTime = events[i].eventEndDate.ToSystemTime();
            DateTime currentLocalDateTime = currentDate.ToSystemTime();

            TimeSpan endTimeDiff = eventEndDateTime - currentLocalDateTime;
            // TimeSpan parts share one sign, so all parts being 0 or less means the end time is at
            // or before now, and the event has ended.
            if (endTimeDiff.Days <= 0 && endTimeDiff.Hours <= 0 && endTimeDiff.Minutes <= 0 && endTimeDiff.Seconds <= 0)
            {
                active[i] = false;
                continue;
            }

            TimeSpan startTimeDiff = currentLocalDateTime - eventStartDateTime;
            // A start time at or after now means the event has not begun; only a start before now
            // and an end after now marks the event active.
            if (startTimeDiff.Days <= 0 && startTimeDiff.Hours <= 0 && startTimeDiff.Minutes <= 0 && startTimeDiff.Seconds <= 0)
            {
                active[i] = false;
                continue;
            }
            else
            {
                active[i] = true;
                noEvent = false;
            }
        }

        for (var i = 0; i < events.Length; i++)
        {
            events[i].eventButton.SetActive(active[i]);
        }

        // The no-event text is optional; a null reference skips it.
        if (noEvent && noEventText != null)
        {
            noEventText.SetActive(true);
        }

        loadingScreen.SetActive(false);
    }
}

[System.Serializable]
public class Events
{
    public GameObject eventButton;
    public DateTimeData eventStartDate;
    public DateTimeData eventEndDate;
}
