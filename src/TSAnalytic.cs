/*
 * Sends a "LevelCompleted" custom event with the level id and star count through Unity Analytics,
 * and also writes it to the console.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TSAnalytic
{
	public static void ReportLevelComplete(string _levelID, int _star = 0)
	{
		UnityEngine.Analytics.Analytics.CustomEvent("LevelCompleted", new Dictionary<string, object>
		{
			{ "level_id", _levelID },
			{ "stars", _star }
		});
		Debug.Log("[Analytics] LevelCompleted(" + _levelID + ", " + _star + ")");
	}
}
