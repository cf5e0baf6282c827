// Stand-in for UnityEngine.Application. persistentDataPath comes from the GAME_DATA_DIR setting (default ./data).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool quitRequested;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
                // Created on every read if missing.
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static bool isQuitting { get { return quitRequested; } }

        public static void Quit()
        {
            // Only logs and raises isQuitting; nothing exits.
            Debug.Log("Application.Quit");
            quitRequested = true;
        }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
    }
}
