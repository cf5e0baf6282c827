using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void PreloaderLoadsHomeAfterItsDelaysManagersSurviveAndHomeStartsAStage()
    {
        Scenes.RegisterAll();
        Scenes.FirstScene();
        EngineLoop.RunFor(4.3f);
        Assert.NotEqual("Home", SceneManager.GetActiveScene().name);
        EngineLoop.RunFor(0.5f);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<SceneLoader>());
        Assert.NotNull(Object.FindObjectOfType<SelectedStage>());
        Assert.Null(Object.FindObjectOfType<Preloader>());
        MenuUiManager.singleton.OpenWorld();
        MenuUiManager.singleton.SelectWorld(0);
        MenuUiManager.singleton.OpenWorldPath();
        MenuUiManager.singleton.OpenMatchPanel(GameObject.Find("U_Lv1").GetComponent<StageDetails>());
        MenuUiManager.singleton.StartMatch();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "U_Lv1", 2f));
        EngineLoop.RunFor(3f);
        Assert.True(GameStarter.singleton.gameIsReady);
        Assert.Empty(EngineLoop.errors);
    }
}
