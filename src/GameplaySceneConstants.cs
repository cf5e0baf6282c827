/*
 * Holds the scene's colors for affordable and unaffordable costs behind a static instance. A later
 * duplicate destroys itself, and the instance is cleared only when the registered one is
 * destroyed.
 */
using UnityEngine;

public class GameplaySceneConstants : MonoBehaviour
{
  private static GameplaySceneConstants _instance;
  public static GameplaySceneConstants Instance
  {
    get
    {
      return _instance;
    }
  }

  [Header("Colors"), Space(10)]
  public Color sufficientColor1;
  public Color insufficientColor1;

  private void Awake()
  {
    if (_instance  != null)
    {
      Destroy(gameObject);
      return;
    }
    _instance = this;
  }
  private void OnDestroy()
  {
    if (_instance == this)
      _instance = null;
  }
}
