/*
 * Logs two fixed Firebase Analytics events, "start_app" and "start_game", through static methods
 * that take no parameters.
 */
using Firebase.Analytics;
using UnityEngine;

public class FirebaseAnalytix : MonoBehaviour
{
  public static void TixOnStart()
  {
    FirebaseAnalytics.LogEvent("start_app");
  }
  public static void TixOnLogin()
  {
    FirebaseAnalytics.LogEvent("start_game");
  }
}
