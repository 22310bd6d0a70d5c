using System;
using System.Diagnostics;
using System.IO;
using Stubs;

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
}
