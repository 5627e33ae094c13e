using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine, save folder and scene table for each test; scenes run through the example's host.</summary>
public abstract class Play : IDisposable
{
    protected readonly Runner Run;
    private readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected Play()
    {
        Debug.Quiet = true;
        Run = new Runner(data, fresh: true) { Watch = false };
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }
}
