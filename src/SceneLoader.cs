/*
 * Loads a scene asynchronously behind a fill-bar image and holds activation until loading reaches
 * Unity's 0.9 progress mark. It then hides the bar and lets the scene switch. The object persists
 * across loads and destroys duplicates, so the running coroutine and the bar survive the change.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
    [SerializeField]
    private Image loadingBar;

    public static SceneLoader singleton { get; private set; }
    private AsyncOperation aOperation;

    private void Awake()
    {
        InitialiseSingleton();
    }

    private void InitialiseSingleton()
    {
        if (singleton == null)
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
            return;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void LoadScene(string _sceneName)
    {
        StartCoroutine(IEnLoadScene(_sceneName));
    }

    private IEnumerator IEnLoadScene(string _sceneName)
    {
        loadingBar.fillAmount = 0;
        loadingBar.gameObject.SetActive(true);
        aOperation = SceneManager.LoadSceneAsync(_sceneName);
        // While activation is held back, progress stops at 0.9, which is why the loop waits for
        // that value rather than 1.
        aOperation.allowSceneActivation = false;
        while (aOperation.progress < 0.9f)
        {
            float progress = Mathf.Clamp01(aOperation.progress / 0.9f);
            loadingBar.fillAmount = progress / 0.9f;
            yield return null;
        }
        loadingBar.fillAmount = 1;
        loadingBar.gameObject.SetActive(false);
        aOperation.allowSceneActivation = true;
        // Yielding the operation resumes the coroutine once the new scene has activated.
        yield return aOperation;
    }

    private IEnumerator IEnShowProgress()
    {
        while (aOperation.progress < 0.9f)
        {
            float progress = Mathf.Clamp01(aOperation.progress / 0.9f);
            Debug.Log("Loading progress : " + aOperation.progress);
            yield return null;
        }
        Debug.Log("Loading progress : " + aOperation.progress);
    }
}
