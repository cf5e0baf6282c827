/*
 * Forwards a scene name to the shared SceneLoader.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadTestScene : MonoBehaviour
{
    public void LoadScene(string _sceneName)
    {
        SceneLoader.singleton.LoadScene(_sceneName);
    }
}
