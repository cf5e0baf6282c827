// The start: plays Unity's part and no more. It builds the first scene, registers the scenes it can give,
// starts the game server stand-in and runs frames for the seconds given on the command line, printing the log.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var server = StartServer();
        Scenes.RegisterAll();
        Scenes.FirstScene(args.Length > 1 ? args[1] : "Home");
        // Frames run at game speed, so that the server's answers arrive as they would in play.
        while (Time.unscaledTime < seconds && !Application.isQuitting)
        {
            EngineLoop.Frame();
            System.Threading.Thread.Sleep((int)(EngineLoop.frameStep * 1000));
        }
        Debug.Log("Host: ran " + Time.frameCount + " frames, scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        foreach (var go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            if (go.transform.parent == null) Debug.Log("Host: alive " + go.name);
        // No rendering: the texts on screen stand for what a player would see.
        foreach (var text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
            if (text.text != "") Debug.Log("Host: shows " + text.name + " = " + text.text);
        server?.Stop();
        return 0;
    }

    /// <summary>Starts the game server stand-in unless GAME_SERVER_URL already points at one.</summary>
    static GameServer StartServer()
    {
        if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL"))) return null;
        var server = GameServer.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        return server;
    }
}
