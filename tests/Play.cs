using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty save and drives the example's host with typed commands.</summary>
public abstract class Play
{
    protected readonly List<string> Log = new List<string>();

    protected Play()
    {
        PlayerPrefs.DeleteAll();
        Debug.Output = Log.Add;
    }

    /// <summary>Loads the scene and plays its first frames, as the program does before it reads commands.</summary>
    protected void Start(int Scene)
    {
        Host.Start(Scene);
        Do("wait 0.1");
    }

    protected void Do(params string[] Commands)
    {
        foreach (string C in Commands) Host.Command(C);
    }

    /// <summary>What "show" prints, kept out of the log.</summary>
    protected string Screen()
    {
        int Before = Log.Count;
        Do("show");
        string Shown = string.Join("\n", Log.Skip(Before));
        Log.RemoveRange(Before, Log.Count - Before);
        return Shown;
    }

    protected static T Get<T>(string Name) => Host.Find(Name).GetComponent<T>();
}
