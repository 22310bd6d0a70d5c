using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using Stubs;
using UnityEngine;
using UnityEngine.UI;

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

    // A popup, closed as the scene holds it, with its Background/message text.
    public static Popups Popup(string name)
    {
        var popup = Add<Popups>(name);
        popup.open = new TweenScale();
        popup.close = new TweenScale { from = new Vector3(1, 1, 1), to = new Vector3(0, 0, 0) };
        popup.transform.localScale = new Vector3(0, 0, 0);
        Child<Text>(Child<RectTransform>(popup.gameObject, "Background").gameObject, "message");
        return popup;
    }

    // The scene's retry popup (Postrequests.Retry): its return button, and its retry button, which sends
    // the failed request again through SelectPost and closes the popup.
    public static Popups RetryPopup(SelectPost select)
    {
        var popup = Popup("Retry");
        Child<Button>(popup.gameObject, "return");
        var retry = Child<Button>(popup.gameObject, "retry");
        retry.onClick.AddListener(select.retry);
        retry.onClick.AddListener(popup.Close);
        return popup;
    }

    // Whether the popup's opening has ended, and its message.
    public static bool Opened(Popups popup) => popup.transform.localScale.Equals(new Vector3(1, 1, 1));

    public static string Message(Popups popup) => popup.transform.Find("Background/message").GetComponent<Text>().text;

    public static void PressRetry(Popups popup) => popup.transform.Find("retry").GetComponent<Button>().onClick.Invoke();

    // A serialized field, public or private, set as the scene does.
    public static void SetField(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
}
