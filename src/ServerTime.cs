/*
 * Keeps a clock anchored to a time fetched from a URL. Start parses the reply as a DateTime, falls
 * back to the local clock on a request error or unparseable text, and records the real time since
 * startup; Now adds the seconds elapsed since then.
 */
using System;
using System.Collections;
using UnityEngine;

public class ServerTime : MonoBehaviour 
{
	[SerializeField]
	private string timeUrl;

	private static ServerTime instance;

	private static DateTime appStartTime;
	private static float timeUsedForGetServerTime;
	public static DateTime Now
	{
		get
		{
			// Before Start completes, the anchor is the default DateTime and the offset zero.
			return appStartTime.AddSeconds(Time.realtimeSinceStartup - timeUsedForGetServerTime);
		}
	}

	private void Awake()
	{
		if(instance != null && instance != this) {
			Destroy (gameObject);
		} else {
			instance = this;
			DontDestroyOnLoad (gameObject);
		}
	}

	private IEnumerator Start()
	{
		WWW www = new WWW(timeUrl);
		yield return www;

		if(string.IsNullOrEmpty(www.error))
		{
			if(!DateTime.TryParse(www.text, out appStartTime))
			{
				Debug.LogWarning(string.Format("Unable to parse server time({0}), using local time",www.text ));
				appStartTime = DateTime.Now;
			}
		}
		else
		{
			Debug.LogWarning(string.Format("Error connecting to time server({0}), using local time",www.text ));
			appStartTime = DateTime.Now;
		}
		timeUsedForGetServerTime = Time.realtimeSinceStartup;
	}
}
