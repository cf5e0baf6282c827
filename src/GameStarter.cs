using UnityEngine;

/// <summary>
/// The battle's start: gameIsReady turns on once every object of the battle scene has woken and
/// started, and the spawner, timer, bosses and sub-summoners wait on it.
/// </summary>
public class GameStarter : MonoBehaviour
{
    public static GameStarter singleton;

    public bool gameIsReady;

    void Awake()
    {
        singleton = this;
    }

    void Start()
    {
        gameIsReady = true;
    }
}
