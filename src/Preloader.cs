using UnityEngine;

public class Preloader : MonoBehaviour
{
    public GameObject Transition;
    public string SceneName;
    /// <summary>Where a new player's first start goes instead of SceneName, until the tutorial ends.</summary>
    public string TutorialSceneName;

    void Start()
    {
        // Two second splash delay, then the transition shows for 2.5 seconds before the scene
        // load.
        Invoke("StartScene",2f);
    }

    void Update()
    {

    }

    public void StartScene()
    {
        Transition.SetActive(true);
        Invoke("LoadScene",2.5f);
    }

    public void LoadScene()
    {
        // Loads by name, so SceneName must match a scene in the build settings.
        Application.LoadLevel(SaveDataManager.singleton.saveData.firstTime ? TutorialSceneName : SceneName);    
    }

}
