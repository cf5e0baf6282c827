// The online jobs: Firebase start-up and data, server time, account links, the POST client, achievements,
// and analytics, through the game's code and the SDK and server stand-ins.
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Firebase.Auth;
using Firebase.Database;
using UnityEngine;
using WelviLio.GoogleMusts;
using Xunit;

public class OnlineTests : GameTest
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own server, which
    /// Dispose stops.
    /// </summary>
    readonly GameServer server = GameServer.Start();

    public OnlineTests()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        // SDK state is reset so users, stored data and sign-ins from earlier tests do not carry
        // over.
        FirebaseAuth.ResetForTest();
        FirebaseDatabase.ResetForTest();
        Social.ResetForTest();
        FB.ResetForTest();
    }

    public override void Dispose()
    {
        base.Dispose();
        server.Stop();
    }

    /// <summary>The first scene's GoogleMusts and FirebaseDB, run until the starter is done.</summary>
    static void StartGoogleMusts()
    {
        Scenes.FirstScene();
        // Await returns false if Initialized is not set in time, which fails the assertion.
        Assert.True(Await(() => GoogleMusts.Starter.Initialized));
    }

    [Fact]
    public void FirebaseStartsSignsInAnonymouslyAndEndsTheSceneInit()
    {
        Scenes.FirstScene();
        bool done = false, sceneReady = false;
        // Subscribed before the initializer is added, so the done event cannot be missed.
        GoogleMusts.Starter.InitializationDone += () => done = true;
        var init = Add<SceneCoreInitializer>();
        init.invokeOnComplete = new UnityEngine.Events.UnityEvent();
        init.invokeOnComplete.AddListener(() => sceneReady = true);
        // WaitGoogleMusts is added last, after invokeOnComplete already has its listener.
        init.gameObject.AddComponent<WaitGoogleMusts>();

        Assert.True(Await(() => sceneReady));
        Assert.True(done && GoogleMusts.Starter.Initialized);
        // The start-up signs in anonymously and fills FirebaseDB's private functions field.
        Assert.True(FirebaseAuth.GetAuth(Firebase.FirebaseApp.DefaultInstance).CurrentUser.IsAnonymous);
        Assert.NotNull(typeof(FirebaseDB).GetField("functions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(FirebaseDB.Instance));

        // A scene loaded after the starter finished still ends its initialisation.
        bool laterSceneReady = false;
        var later = Add<SceneCoreInitializer>();
        later.invokeOnComplete = new UnityEngine.Events.UnityEvent();
        later.invokeOnComplete.AddListener(() => laterSceneReady = true);
        later.gameObject.AddComponent<WaitGoogleMusts>();
        Assert.True(Await(() => laterSceneReady));
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void ServerTimeComesFromTheServerOrFallsBackToTheDeviceClock()
    {
        server.FixedUtcNow = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
        // A phone set to UTC+8: the game's clock still holds the server's UTC time.
        string zone = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", "Asia/Kuala_Lumpur");
        TimeZoneInfo.ClearCachedData();
        var getter = Add<ServerTimeGetter>();
        try
        {
            Assert.True(Await(() => getter.serverTimeReceived));
            // The clock runs on from the server's time, so it stays within a minute of it; 12:00
            // UTC plus eight hours is 20:00.
            Assert.InRange((getter.GetCurrentDateTime() - server.FixedUtcNow.Value).TotalSeconds, 0, 60);
            Assert.Equal(20, getter.GetCurrentDateTimeInUTC8().Hour);
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }

        // With the server stopped the request fails. The clock then comes from the device, which
        // is later than the server's year, and serverTimeReceived stays false.
        server.Stop();
        getter.StartCoroutine(getter.IEnGetServerTimeFirebaseGetTime());
        Assert.True(Await(() => getter.GetCurrentDateTime().Year > 2024));
        Assert.False(getter.serverTimeReceived);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void LinkPanelOfTheNHomeLinksAndUnlinksPlayGamesAndFacebookOnlyWithAnAccount()
    {
        Scenes.RegisterAll();
        StartGoogleMusts();
        // The scene is loaded only once server time and a player ID exist.
        Assert.True(Await(() => ServerTimeGetter.singleton.serverTimeReceived && SQLManagerN.instance.myPlayerID != 0));
        UnityEngine.SceneManagement.SceneManager.LoadScene("throneRoomN");
        Assert.True(Await(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "throneRoomN"));
        GameObject panel = GameObject.Find("Canvas").transform.Find("FirebaseLinkPanel").gameObject;
        panel.SetActive(true);
        var ui = panel.GetComponent<FirebaseLinkUI>();
        var items = new Dictionary<GoogleMustsAuthProvider.ProviderId, UnityEngine.UI.Text>();
        // Each provider is mapped to its button label so the checks can read it.
        foreach (var item in panel.GetComponentsInChildren<FirebaseLinkItem>()) items[item.providerId] = item.txtButtonLabel;
        EngineLoop.Frame();
        Assert.Equal("Disconnected", items[GoogleMustsAuthProvider.ProviderId.PlayGames].text);

        // No Play Games or Facebook account: both links are refused and the buttons stay as they were.
        ui.ClickGPGS();
        ui.ClickFacebook();
        EngineLoop.RunFrames(5);
        Assert.Equal("Disconnected", items[GoogleMustsAuthProvider.ProviderId.PlayGames].text);
        Assert.Equal("Disconnected", items[GoogleMustsAuthProvider.ProviderId.Facebook].text);
        Assert.Empty(GoogleMusts.FirebaseLogin.GetProviders());

        // With a user present in each SDK both links succeed, and the providers are listed in the
        // order they were linked.
        Social.SetTestUser("Player One");
        FB.SetTestUser("fb-1", "fb-token");
        ui.ClickGPGS();
        Assert.True(Await(() => items[GoogleMustsAuthProvider.ProviderId.PlayGames].text == "Connected"));
        ui.ClickFacebook();
        Assert.True(Await(() => items[GoogleMustsAuthProvider.ProviderId.Facebook].text == "Connected"));
        Assert.Equal(new[] { "playgames.google.com", "facebook.com" }, GoogleMusts.FirebaseLogin.GetProviders());

        // Clicking a linked provider unlinks it and signs that SDK out.
        ui.ClickGPGS();
        Assert.True(Await(() => items[GoogleMustsAuthProvider.ProviderId.PlayGames].text == "Disconnected"));
        ui.ClickFacebook();
        Assert.True(Await(() => items[GoogleMustsAuthProvider.ProviderId.Facebook].text == "Disconnected"));
        Assert.Empty(GoogleMusts.FirebaseLogin.GetProviders());
        Assert.False(Social.localUser.authenticated || FB.IsLoggedIn);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void ProfileIsAddedUpdatedRenamedAndReadBack()
    {
        Add<SaveFileManager>();
        Add<SaveDataManager>();
        // Three minions and four skills at levels 1 to 4 give the upload a skill4Level of 4.
        var summoner = new Summoner { minion = new[] { new Minion(), new Minion(), new Minion() } };
        summoner.Initialize(0);
        Add<SummonerManager>().summonerList[0] = summoner;
        var skills = new SkillNEW[4];
        for (int i = 0; i < 4; i++) (skills[i] = Add<SkillNEW>()).level = i + 1;
        var holder = Add<SummonerSkillHolder>();
        Set(holder, "summonerSkills", skills);
        Set(Add<AllSummonerSkillHolder>(), "allSummonerSkillHolders", new[] { holder });
        var sql = Add<SQLManager>();
        EngineLoop.Frame();
        SaveData save = SaveDataManager.singleton.saveData;
        save.playerName = "Ann";

        bool done = false;
        // Run wraps a routine and sets done when it ends. Call clears the flag, starts the routine
        // and waits, so the steps run in order.
        System.Collections.IEnumerator Run(System.Collections.IEnumerator _routine) { yield return sql.StartCoroutine(_routine); done = true; }
        void Call(System.Collections.IEnumerator _routine) { done = false; sql.StartCoroutine(Run(_routine)); Assert.True(Await(() => done)); }

        Call(sql.IEnAddDataToDataBase());
        // The add stores the id the server assigned as the player id.
        Assert.Equal(SQLManager.lastAddId.ToString(), save.playerId);
        Assert.Equal("4", server.Players[SQLManager.lastAddId]["skill4Level"]);
        summoner.minion[2].level = 5;
        Call(sql.IEnUpdateToDataBase());
        Assert.Equal("5", server.Players[SQLManager.lastAddId]["minion3Level"]);
        Call(sql.IEnUpdateName("Bea"));
        // The name is blanked and the index set to -1 so the read has to restore them: the name
        // Bea from the rename, and index 0.
        save.playerName = "";
        save.selectedArenaSummonerIndex = -1;
        Call(sql.IEnGetDataFromDataBase(save.playerId));
        Assert.Equal("Bea", save.playerName);
        Assert.Equal(0, save.selectedArenaSummonerIndex);
        Assert.Empty(EngineLoop.errors);
        // A failed read keeps the profile as it was.
        server.Failures["/GetData.php"] = 500;
        Call(sql.IEnGetDataFromDataBase(save.playerId));
        Assert.Equal("Bea", save.playerName);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void PostClientAnswersTheBodyOrAnErrorResult()
    {
        var client = Add<DatabaseConnectionManager>();
        string answer = null;
        client.StartCoroutine(client.IEnPost("player/save", new Dictionary<string, string> { { "gold", "10" } }, _text => answer = _text));
        Assert.True(Await(() => answer != null));
        Assert.False(DatabaseConnectionManager.IsError);
        // The body is the hash field followed by the given fields, and the server echoes it back
        // as the answer.
        Assert.Equal("hash=" + HashAndEncryption.MD5("HASH_KEY_PLACEHOLDER") + "&gold=10", server.Posted["/player/save"]);
        Assert.Equal(server.Posted["/player/save"], answer);

        // A 500 sets IsError and returns ReturnResult JSON with the Error code and the server's
        // message.
        server.Failures["/player/save"] = 500;
        answer = null;
        client.StartCoroutine(client.IEnPost("player/save", _text => answer = _text));
        Assert.True(Await(() => answer != null));
        Assert.True(DatabaseConnectionManager.IsError);
        var result = JsonUtility.FromJson<ReturnResult<string>>(answer);
        Assert.Equal((int)ReUplad.Error, result.resultCode);
        Assert.Equal("forced failure", result.error);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void FirebaseDataIsSetReadAndRemovedAndAFunctionCallFails()
    {
        StartGoogleMusts();
        // releaseId "live" becomes the root of every path, as the tree JSON below shows.
        Set(FirebaseDB.Instance, "releaseId", "live");
        FirebaseResponse set = null, json = null, read = null, removed = null, called = null;
        FirebaseDB.Instance.SetValueData(FirebaseDB.PathJoin("game", "p1", "gold"), 50, r => set = r);
        FirebaseDB.Instance.SetRawJsonData("game/p1/data", new FirebaseDBTest.MyData { text = "hi", something = 2.5f }, r => json = r);
        Assert.True(Await(() => set != null && json != null));
        Assert.Equal(FirebaseTaskStatus.Done, set.status);

        FirebaseDB.Instance.GetRawData("game/p1/gold", r => read = r);
        FirebaseDB.Instance.GetJsonData<FirebaseDBTest.MyData>("game/p1/data", r => json = r);
        Assert.True(Await(() => read != null && json.response != null));
        // Integer values come back as long, hence 50L.
        Assert.Equal(50L, read.response);
        Assert.Equal(2.5f, ((FirebaseDBTest.MyData)json.response).something);

        FirebaseDB.Instance.RemoveData("game/p1/gold", r => removed = r);
        Assert.True(Await(() => removed != null));
        // After gold is removed, only the data node remains under live/game/p1.
        Assert.Equal("{\"live\":{\"game\":{\"p1\":{\"data\":{\"text\":\"hi\",\"something\":2.5}}}}}", FirebaseDatabase.GetTreeJsonForTest());

        FirebaseDB.Instance.CallFunction("testUnity", null, r => called = r);
        Assert.True(Await(() => called != null));
        // The function call comes back Faulted with result code 99.
        Assert.Equal(FirebaseTaskStatus.Faulted, called.status);
        Assert.Equal(99, called.ToReturnResult<object>().resultCode);
        Assert.Empty(EngineLoop.errors);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheStartSignsInToPlayGamesAndATenthSummonerUnlocksItsAchievementOnlyWithAnAccount(bool _account)
    {
        // The theory runs once with a Play Games user and once without; the start's log line
        // reports which.
        if (_account) Social.SetTestUser("Player One");
        StartGoogleMusts();
        Assert.Equal(_account, Social.localUser.authenticated);
        Assert.Contains(_account ? "Social Login Success." : "Social Login Error", GoogleMusts.Instance.transform.Find("txtLog").GetComponent<UnityEngine.UI.Text>().text);

        // With summonerUnlocked at 9, the check unlocks Influencer only when signed in.
        SaveDataManager.singleton.saveData.summonerUnlocked = 9;
        SaveDataManager.singleton.saveData.CheckSummonerUnlockedAchievement();
        Assert.Equal(_account ? new[] { "Influencer" } : new string[0], Social.UnlockedAchievements);
        Assert.Empty(EngineLoop.errors);
    }

    [Fact]
    public void AnalyticsRecordLevelsAndAppEvents()
    {
        // Both event lists are cleared first; the level report made before start-up is still
        // recorded once, with level_id and stars.
        UnityEngine.Analytics.Analytics.RecordedEvents.Clear();
        Firebase.Analytics.FirebaseAnalytics.LoggedEvents.Clear();
        TSAnalytic.ReportLevelComplete("Tutorial_Win", 3);
        StartGoogleMusts();
        var recorded = Assert.Single(UnityEngine.Analytics.Analytics.RecordedEvents);
        Assert.Equal("LevelCompleted", recorded.name);
        Assert.Equal("Tutorial_Win", recorded.data["level_id"]);
        Assert.Equal(3, recorded.data["stars"]);
        // The anonymous sign-in logs the login event, the end of the start-up the start event.
        Assert.Equal(new[] { "start_game", "start_app" }, Firebase.Analytics.FirebaseAnalytics.LoggedEvents);
    }
}
