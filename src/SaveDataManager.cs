using UnityEngine;
using System.Collections;

/// <summary>
/// Persistent owner of the in-memory save data and its file path; actual serialisation is done by
/// SaveFileManager.
/// </summary>
public class SaveDataManager : MonoBehaviour
{
    [Header("Server Variables")]
    [SerializeField]
    private string saveName = "TsData";
    [SerializeField]
    private Texture2D cover;
    [Header("Testing Variables")]
    [SerializeField]
    private bool createNewDataOnStart;
    [SerializeField]
    private bool skipTutorial;
    [SerializeField]
    private bool unlockAll;

    public static SaveDataManager singleton { get; private set; }

    // Save Data
    public SaveData saveData;
    // File Path
    string filePath;
    // Check if connection has been retried
    private bool connectionRetried;
    // Check if save file has been checked
    private bool saveFileChecked;

    private void Awake()
    {
        InitialiseSingleton();
    }

    /// <summary>
    /// Reads the save an earlier start wrote; a first start writes a new one.
    /// </summary>
    private void Start()
    {
        StartCoroutine(ReadSaveFileCoroutine());
        if (System.IO.File.Exists(filePath))
        {
            CompareSaveFiles();
        }
        else
        {
            saveData = new SaveData();
            SaveFile();
        }
    }

    /// <summary>
    /// The first instance survives scene loads; later copies destroy themselves so singleton stays
    /// the original.
    /// </summary>
    private void InitialiseSingleton()
    {
        if (singleton == null)
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    #region FILE HANDLING
    /// <summary>
    /// Check save file and properties on unity editor
    /// </summary>
    private void CheckSaveFileUnityEditor()
    {
        Debug.Log("Reading save file on unity editor.");
    }

    /// <summary>
    /// Reset server save file and quit the application
    /// </summary>
    private void ResetServerSaveFile()
    {
        saveData = new SaveData();
        Application.Quit();
    }
    #endregion

    public IEnumerator ReadSaveFileCoroutine()
    {
        // Path must be set by this coroutine before CompareSaveFiles or SaveFile use it, or they
        // get a null path.
        filePath = Application.persistentDataPath + "/tsdata.dat";
        // If player pref hasn't been set, new default value for "FirstTime" value
        if (!PlayerPrefs.HasKey("FirstTime"))
        {
            PlayerPrefs.SetInt("FirstTime", 0);
        }
        yield break;
    }

    public bool GetUnlockAll()
    {
        return unlockAll;
    }

    public void CompareSaveFiles()
    {
        // Replaces saveData wholesale with the file contents; a missing file throws from
        // File.ReadAllBytes.
        saveData = SaveFileManager.singleton.ReadSaveFile<SaveData>(filePath);
    }

    public void SaveFile()
    {
        // Stamps the save with server time, so ServerTimeGetter must be ready before saving.
        saveData.saveTime.FromSystemTime(ServerTimeGetter.singleton.GetCurrentDateTime());
        SaveFileManager.singleton.SaveFile<SaveData>(saveData, filePath);
    }

    public void ClearSaveFile()
    {
    }
}
