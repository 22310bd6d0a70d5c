// The host side of the engine stand-in (not a Unity member): what Unity's player does around the scripts.
// Tests and the example drive the game with it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stubs
{
    public static class EngineHost
    {
        // One frame of 1/60 s.
        public const float FrameTime = 1f / 60f;

        public static void Frame() => Engine.Frame(FrameTime);

        // Frames for the given simulated seconds (unscaled).
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Frame();
        }

        // A fresh engine: no objects, clock at 0, timeScale 1, no touches, no active scene name.
        public static void Reset() => Engine.Reset();

        // Loads a scene as Unity would: the active scene's objects go (all but DontDestroyOnLoad ones), then the
        // objects that build creates get Awake and OnEnable only once all of them are made and wired.
        public static void BuildScene(string name, Action build)
        {
            Engine.LoadScene(name);
            Engine.building = true;
            try { build(); }
            finally { Engine.ActivateAll(); }
        }

        // A prefab: an object kept out of the scene (no messages, not found), for the scripts to Instantiate.
        // Children set under it with SetParent belong to it.
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        // The touches Input.touches gives from the next frame on, until set again.
        public static void SetTouches(params Touch[] touches) => Input.touchList = touches;

        // Sends OnApplicationPause(paused) to the active scripts, as the player does when the app is paused or resumed.
        public static void ApplicationPause(bool paused)
        {
            foreach (var c in Engine.components.ToArray())
                if (c.gameObject.activeInHierarchy) Engine.Call(c, "OnApplicationPause", typeof(bool), paused);
        }

        // Exceptions the scripts threw inside messages and coroutines (Unity logs them and goes on).
        public static IReadOnlyList<Exception> Errors => Engine.errors;

        // The addresses given to Application.OpenURL.
        public static IReadOnlyList<string> OpenedUrls => Application.openedUrls;
    }
}
