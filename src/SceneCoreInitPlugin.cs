/*
 * Shows the bundled loading object when AttachThis is called. Once the SceneCoreInitializer on
 * this GameObject fires its completion event, the object's animator plays the "GoOff" state.
 */
using UnityEngine;

public class SceneCoreInitPlugin : MonoBehaviour
{
  [Header("References"), Space(10)]
  [SerializeField]
  private GameObject sceneCoreLoadingObject;

  public void AttachThis()
  {
    if (sceneCoreLoadingObject != null)
    { //Show the loading screen that comes bundled with SceneCore.
      sceneCoreLoadingObject.SetActive(true);
    }

    // Needs a SceneCoreInitializer on the same GameObject; each call adds one more listener.
    GetComponent<SceneCoreInitializer>().invokeOnComplete.AddListener(() =>
    {
      if (sceneCoreLoadingObject != null)
      {
        sceneCoreLoadingObject.GetComponent<Animator>().Play("GoOff");
      }
    });
  }
}
