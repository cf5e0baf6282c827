using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void PreloaderLoadsHomeAfterItsDelaysAndManagersSurvive()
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
        Assert.Empty(EngineLoop.errors);
    }
}
