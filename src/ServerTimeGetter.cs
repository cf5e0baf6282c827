/*
 * Fetches a reference time once in Awake, then gives the current time as that reference plus the
 * real seconds elapsed since the answer arrived. If the request fails, the device's UTC clock is
 * used instead and serverTimeReceived stays false. Until the first answer, appStartTime keeps its
 * default value and timeLapsed is zero.
 */
using System;
using UnityEngine;

public class ServerTimeGetter : MonoBehaviour
{
    public bool serverTimeReceived { get; private set; }

    public static ServerTimeGetter singleton { get; private set; }

    DateTime appStartTime;
    float timeLapsed = 0;
    private void Awake()
    {
        InitialiseSingleton();

        StartCoroutine(IEnGetServerTimeFirebaseGetTime());
    }
    private void InitialiseSingleton()
    {
        if (singleton == null)
        {
            singleton = this;
            // DontDestroyOnLoad only works on root objects, so a nested copy stays singleton but
            // is not kept across loads.
            if (transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }
            return;
        }
        else if (singleton != this)
        {
            Destroy(gameObject);
        }
    }

    public DateTime GetCurrentDateTime()
    {
        // For example, if the answer arrived at 12 s of real time and read 10:00:00, a call at 72
        // s returns 10:01:00.
        return appStartTime.AddSeconds(Time.realtimeSinceStartup - timeLapsed);
    }

    public DateTime GetCurrentDateTimeInUTC8()
    {
        return appStartTime.AddSeconds(Time.realtimeSinceStartup - timeLapsed).AddHours(8); ;
    }

    public System.Collections.IEnumerator IEnGetServerTime()
    {
        serverTimeReceived = false;
        WWW serverUrl = new WWW("http://time.example/GetTime.php");
        yield return serverUrl;
        if (serverUrl.error != null)
        {
            appStartTime = DateTime.UtcNow;
            serverTimeReceived = false;
        }
        else
        {
            string text = serverUrl.text;
            // The reply is expected as year/month/day/hour/minute/second separated by slashes; a
            // shorter or non-numeric reply throws.
            string[] dateString = text.Split('/');
            appStartTime = new DateTime(int.Parse(dateString[0]), int.Parse(dateString[1]), int.Parse(dateString[2]), int.Parse(dateString[3]), int.Parse(dateString[4]), int.Parse(dateString[5]));
            serverTimeReceived = true;
        }
        timeLapsed = Time.realtimeSinceStartup;
    }

    public System.Collections.IEnumerator IEnGetServerTimeFirebaseGetTime()
    {
        serverTimeReceived = false;
        var request = new WWW("https://functions.time.example/getTime");

        yield return request;

        if (request.error != null)
        {
            appStartTime = DateTime.UtcNow;
            serverTimeReceived = false;
        }
        else
        {
            // Quotes are stripped because the response is a JSON string; parsing uses the current
            // culture and gives the phone's local time, so it is turned back to UTC.
            appStartTime = Convert.ToDateTime(request.text.Replace("\"", string.Empty)).ToUniversalTime();
            serverTimeReceived = true;
        }
        timeLapsed = Time.realtimeSinceStartup;
    }
}
