// Test helpers: a fresh engine, data folder and culture for each test; the engine is one global, so tests run one at a time.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        EngineLoop.Reset();
        Resources.ClearRegistered();
        // As in a new process, no match has been won yet (the N home records a won match when it opens).
        Statics.wonMatch = false;
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    protected static T Add<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }

    /// <summary>Runs frames until the condition holds, sleeping a little each frame so that real HTTP and
    /// Firebase work (off the main thread) can arrive; gives up after 10 s of real time.</summary>
    protected static bool Await(Func<bool> condition)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!condition() && clock.ElapsedMilliseconds < 10000)
        {
            EngineLoop.Frame();
            System.Threading.Thread.Sleep(2);
        }
        return condition();
    }

    /// <summary>Sets a private serialized field, as the scene would.</summary>
    protected static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new ArgumentException(field);
    }
}
