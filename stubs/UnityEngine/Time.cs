// A plain stand-in of the Unity engine, written for this project from the scripts' calls:
// Time, a simulated clock advanced by the frame loop (see Engine).
namespace UnityEngine
{
    public static class Time
    {
        internal static double now, fixedNow, unscaledNow;
        internal static float frameDelta;
        internal static bool inFixedStep;
        static float scale = 1f;

        public static float time => (float)(inFixedStep ? fixedNow : now);
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta * scale;
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get => scale; set => scale = value; }
        // Real time, which timeScale does not slow (the audio stand-in plays on it).
        internal static float unscaledTime => (float)unscaledNow;
    }
}
