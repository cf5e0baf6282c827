// The scenes the start can give: each creates the scene's root objects with the game's real components and sets
// only the values a scene would hold that the code can't run without. No game logic lives here.
using UnityEngine;
using UnityEngine.SceneManagement;
using WelviLio.GoogleMusts;

public static partial class Scenes
{
    public static void RegisterAll()
    {
        SceneManager.RegisterSetup("Home", Home);
        foreach (string stage in StageScenes) SceneManager.RegisterSetup(stage, StageBattle);
        SceneManager.RegisterSetup("Win", StageWin);
        SceneManager.RegisterSetup("Lose", StageLose);
        SceneManager.RegisterSetup("CNY01", CnyBattle);
        SceneManager.RegisterSetup("Tutorial_Home", TutorialHome);
        SceneManager.RegisterSetup("Tutorial_Battle", TutorialBattle);
        SceneManager.RegisterSetup("Tutorial_Win", TutorialWin);
        SceneManager.RegisterSetup("Tutorial_Home2", TutorialHome2);
        SceneManager.RegisterSetup("throneRoomN", ThroneRoom);
        SceneManager.RegisterSetup("gameplayN", () => GameplayN());
        SceneManager.RegisterSetup("arenaN", () => GameplayN(true));
        SceneManager.RegisterSetup("winN", () => WinN());
        SceneManager.RegisterSetup("tutorialN", TutorialN);
        SceneManager.RegisterSetup("eventN", () => GameplayN(false, true));
        SceneManager.RegisterSetup("winEventN", () => WinN(true));
        SceneManager.RegisterSetup("loseN", LoseN);
    }

    /// <summary>Each start's scene after the splash, and where its new player goes first instead: its tutorial.</summary>
    public static readonly System.Collections.Generic.Dictionary<string, string> TutorialOf = new System.Collections.Generic.Dictionary<string, string>
    {
        { "Home", "Tutorial_Home" },
        { "throneRoomN", "tutorialN" },
    };

    /// <summary>The first scene: the splash Preloader leading to _sceneName (or its tutorial on a first run) and the managers that later scenes expect alive.</summary>
    public static void FirstScene(string _sceneName = "Home")
    {
        // SaveFileManager and DatabaseConnectionManager sit on the objects of the managers that keep them across loads.
        Add<SaveFileManager>("SaveDataManager").gameObject.AddComponent<SaveDataManager>();
        Add<ServerTimeGetter>("ServerTimeGetter");
        Add<SaveDataManagerN>("SaveDataManagerN").saveData = NewSaveDataN();
        Add<TSGameServiceManager>("TSGameServiceManager");
        Add<DatabaseConnectionManager>("SQLManagerN").gameObject.AddComponent<SQLManagerN>();
        NManagers();
        GameObject googleMusts = Add<GoogleMusts>("GoogleMusts").gameObject;
        googleMusts.AddComponent<GoogleMustsDebugging>();
        googleMusts.AddComponent<GoogleMustsFirebaseLogin>();
        googleMusts.AddComponent<GoogleMustsLogin>();
        googleMusts.AddComponent<GoogleMustsStarter>();
        Add<FirebaseDB>("FirebaseDB");
        Add<AdsManager>("AdsManager");
        Add<SQLManager>("SQLManager");
        Add<SelectedStage>("SelectedStage");
        Add<SceneLoader>("SceneLoader");
        var preloader = Add<Preloader>("Preloader");
        preloader.SceneName = _sceneName;
        preloader.TutorialSceneName = TutorialOf[_sceneName];
    }

    public static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }
}
