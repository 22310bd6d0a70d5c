using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using Stubs;
using UnityEngine;

// The engine stand-in is global, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Base of the tests: each starts on a fresh engine with its own empty data folder (GAME_DATA_PATH).
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        EngineHost.Reset();
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(DataPath, true);
    }

    // Frames until done() holds or the given real time has passed (replies come over real HTTP).
    protected static void RunUntil(Func<bool> done, double seconds = 10)
    {
        for (var clock = Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < seconds;) EngineHost.Frame();
    }

    // A save file (Save_Json), parsed.
    protected static JsonData Saved(string name) => JsonMapper.ToObject(Save_Json.FileLoad(name));
}

// The host's building blocks for a scene's objects, set up as the scene holds them.
static class SceneObjects
{
    public static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    public static GameObject Obj(string name, bool active)
    {
        var o = new GameObject(name);
        o.SetActive(active);
        return o;
    }

    public static T[] Many<T>(string name, int n, Func<string, T> make) => Enumerable.Range(0, n).Select(i => make(name + i)).ToArray();

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        var c = Add<T>(name);
        c.transform.SetParent(parent.transform, false);
        return c;
    }

    // A serialized field, public or private, set as the scene does.
    public static void SetField(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
}
