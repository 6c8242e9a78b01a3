using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world with its own PlayerPrefs folder and a fixed seed.</summary>
public abstract class TestBase
{
    protected TestBase()
    {
        Engine.Reset();
        Engine.DataPath = Path.Combine(Path.GetTempPath(), "cyvira-tests", Guid.NewGuid().ToString("N"));
        UnityEngine.Random.InitState(1);
    }
}
