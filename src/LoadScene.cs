using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scene preset in the scene or named by SetSceneToLoadName, showing the loading screen while the load runs.
/// </summary>
public class LoadScene : MonoBehaviour
{
    [SerializeField]
    private GameObject loadingScreen;

    [SerializeField]
    private string sceneToLoadName;

    public void SetSceneToLoadName(string _sceneName)
    {
        sceneToLoadName = _sceneName;
    }

    public void StartLoadSceneSequence()
    {
        StartCoroutine(IEnLoadScene());
    }

    private IEnumerator IEnLoadScene()
    {
        loadingScreen.SetActive(true);
        yield return SceneManager.LoadSceneAsync(sceneToLoadName);
    }
}
