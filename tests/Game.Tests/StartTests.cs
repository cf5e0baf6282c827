/*
 * Drives the game from its first scene through two starts against a local game server. The first
 * start lands in the tutorial, and ending the second tutorial scene goes Home. After
 * EngineLoop.Reset, the data folder is kept, so a later start goes straight Home, where a stage is
 * opened and its match started.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// RegisterAll runs before FirstScene so the scenes exist when the first one is loaded.
    /// </summary>
    static void Start(string _sceneName = "Home")
    {
        Scenes.RegisterAll();
        Scenes.FirstScene(_sceneName);
    }

    [Fact]
    public void AFirstStartGoesToTheTutorialAndAStartAfterItsEndGoesHomeWhereAStageStarts()
    {
        var server = GameServer.Start();
        System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        Start();
        // At 4.3 s no scene is active yet; by 4.8 s the tutorial scene is.
        EngineLoop.RunFor(4.3f);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        EngineLoop.RunFor(0.5f);
        Assert.Equal("Tutorial_Home", SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<SummonerManager>());
        // Jumps straight to the second tutorial scene instead of playing through the first.
        SceneManager.LoadScene("Tutorial_Home2");
        EngineLoop.RunFrames(2);
        Home2TutorialManager.singleton.EndTutorial();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 4f));

        // Reset keeps dataDir and GAME_SERVER_URL, so the second start sees the first start's
        // progress and the same server.
        EngineLoop.Reset();
        Start();
        EngineLoop.RunFor(4.8f);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<SceneLoader>());
        Assert.NotNull(Object.FindObjectOfType<SelectedStage>());
        // The Preloader is expected to be gone once Home is reached.
        Assert.Null(Object.FindObjectOfType<Preloader>());
        MenuUiManager.singleton.OpenWorld();
        MenuUiManager.singleton.SelectWorld(0);
        MenuUiManager.singleton.OpenWorldPath();
        // The stage button is found by its object name, which matches the scene the match loads.
        MenuUiManager.singleton.OpenMatchPanel(GameObject.Find("U_Lv1").GetComponent<StageDetails>());
        MenuUiManager.singleton.StartMatch();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "U_Lv1", 2f));
        EngineLoop.RunFor(3f);
        Assert.True(GameStarter.singleton.gameIsReady);
        // The server is stopped here, and Dispose clears GAME_SERVER_URL.
        server.Stop();
        Assert.Empty(EngineLoop.errors);
    }
}
