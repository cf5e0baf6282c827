// Jobs A2 and A9: scene loading through SceneLoader, LoadLevel and LoadScene; prefabs through AssetLoader.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelviLio.Game.AssetLoader;
using WelviLio.Util;
using Xunit;

/// <summary>
/// Each test drives the engine by hand through EngineLoop and then checks that EngineLoop.errors
/// stayed empty, so any error logged during a load fails the test.
/// </summary>
public class LoadingTests : GameTest
{
    [Fact]
    public void LoadLevelLoadsTheSceneThroughSceneLoaderWithAFullBar()
    {
        // The setup creates a Marker object, so finding Marker after the load proves that the
        // gameplayN scene really ran its setup.
        SceneManager.RegisterSetup("gameplayN", () => new GameObject("Marker"));
        var loader = Add<SceneLoader>();
        var level = Add<LoadLevel>();
        // Reads the private loadingBar field by reflection, because GameTest.Set can only write
        // fields.
        Image bar = (Image)typeof(SceneLoader).GetField("loadingBar", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(loader);
        // The bar starts hidden, so the lambda below records fill amounts only on frames where the
        // loader shows it.
        bar.gameObject.SetActive(false);
        var fills = new List<float>();

        level.currentSelectLevelNum("gameplayN");
        Assert.True(level.transition.activeSelf);
        // At 2.4 s the active scene name is still empty, so the switch to gameplayN must come
        // within the following 2 s.
        EngineLoop.RunFor(2.4f);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Assert.True(EngineLoop.RunUntil(() =>
        {
            if (bar.gameObject.activeSelf) fills.Add(bar.fillAmount);
            return SceneManager.GetActiveScene().name == "gameplayN";
        }, 2f));

        // The values are rounded to two places because float steps are not exact. The assertion
        // expects exactly three frames with the bar shown, at 0, 0.37 and 0.74, in that order.
        Assert.Equal(new[] { 0f, 0.37f, 0.74f }, fills.ConvertAll(f => (float)System.Math.Round(f, 2)));
        Assert.Equal(1f, bar.fillAmount);
        Assert.False(bar.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("Marker"));
        // The != check uses UnityEngine.Object equality, which treats a destroyed component as
        // null.
        Assert.True(loader != null, "SceneLoader is kept across the load");
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void LoadSceneShowsItsLoadingScreenAndLoadsTheNamedScene()
    {
        SceneManager.RegisterSetup("Home", () => new GameObject("Marker"));
        var load = Add<LoadScene>();
        var screen = new GameObject("Loading");
        screen.SetActive(false);
        // Set writes the private loadingScreen field by walking up the type hierarchy.
        Set(load, "loadingScreen", screen);

        load.SetSceneToLoadName("Home");
        load.StartLoadSceneSequence();

        // The screen must already be visible right after the call, before any frame has run.
        Assert.True(screen.activeSelf);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 2f));
        Assert.NotNull(GameObject.Find("Marker"));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void AssetLoaderHandsTheRegisteredPrefabAndNullForAMissingOne()
    {
        var prefab = new GameObject("uw_boss");
        // The key is the folder and the name joined by a slash, which is the path the found
        // request resolves to.
        Resources.Register("gameplay/prefabs/boss/uw_boss", prefab);
        Add<AssetLoader>();

        AssetLoadRequest found = AssetLoader.Instance.LoadAsset("gameplay/prefabs/boss", "uw_boss");
        AssetLoadRequest missing = AssetLoader.Instance.LoadAsset("gameplay/prefabs/boss", "hf_boss");
        AssetLoadRequest<Sprite> sprite = AssetLoader.Instance.LoadAsset<Sprite>("cutscene", "win");
        // Nothing is loaded yet; results only arrive once frames run.
        Assert.Null(found.loadedAsset);
        EngineLoop.RunFrames(2);

        Assert.Same(prefab, found.loadedAsset);
        Assert.Null(missing.loadedAsset);
        Assert.NotNull(sprite.loadedAsset);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void PromiseAllCallsBackOnceTheSlowestRoutineHasEnded()
    {
        var runner = Add<LoadTestScene>();
        int ended = 0;
        bool allDone = false;
        // Each routine increments ended only after its wait finishes.
        IEnumerator Wait(float seconds) { yield return new WaitForSeconds(seconds); ended++; }

        PromiseAll.Start(runner, new List<IEnumerator> { Wait(0.5f), Wait(2f), Wait(1f) }, () => allDone = ended == 3);

        // At 1.5 s the 0.5 s and 1 s routines have ended (2), but the 2 s one has not.
        EngineLoop.RunFor(1.5f);
        Assert.Equal(2, ended);
        Assert.False(allDone);
        // At 2.2 s the last routine has ended, so the callback sees ended == 3 and sets allDone.
        EngineLoop.RunFor(0.7f);
        Assert.True(allDone);
    }
}
