using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets an empty HOME (the game's Documents/TheLongDrive and PlayerPrefs live there) and a fresh engine.
public abstract class GameTest : IDisposable
{
    protected readonly string Home;

    protected GameTest()
    {
        Home = Path.Combine(Path.GetTempPath(), "tld-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Home);
        Environment.SetEnvironmentVariable("HOME", Home);
        Engine.Reset();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(Home, true); } catch (IOException) { }
    }
}
