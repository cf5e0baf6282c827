using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class LoadLevel : MonoBehaviour
{    
    private int levelName; // Should be consider as world

    public GameObject transition;

    string LoadLevelName;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartLevel()
    {
        // The transition plays for 2.5 s before the scene load is requested.
        transition.SetActive(true);
        // Invoke finds the method by its name string, so renaming LoadBattLevel stops the load
        // without an error.
        Invoke("LoadBattLevel", 2.5f);
        GC.Collect();
    }

    public void currentSelectLevelNum(string Num)
    {
        // Num is used as the scene name passed to SceneLoader.
        LoadLevelName = Num;
        StartLevel();
    }
    
    public void LoadBattLevel()
    {
        SceneLoader.singleton.LoadScene(LoadLevelName);
    }
}
