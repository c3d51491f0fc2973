/*
 * Base for the scene tests: each constructor clears the static engine, store and reachability
 * state, captures console output into log and builds a new Scene, and Dispose puts the console
 * back.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// the stand-ins hold static state: one test at a time, each on a new scene with nothing saved
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter log = new StringWriter();
    protected readonly Scene scene;

    protected SceneTest()
    {
        Engine.Reset();
        Store.takesPayment = false;
        Store.owned.Clear();
        SkeletonIRVExample.reachable = true;
        Console.SetOut(log);
        scene = new Scene();
    }

    public void Dispose() => Console.SetOut(console);

    protected void Do(params string[] lines)
    {
        // The command text is the assert message, so a failing step names itself.
        foreach (var line in lines) Assert.True(scene.Do(line), line);
    }

    /// <summary>
    /// A parent name limits the search to that object.
    /// </summary>
    protected static GameObject Find(string name, string parent = null) => Scene.Find(name, parent == null ? null : Scene.Find(parent));
    protected static string Text(string name, string parent = null) => Find(name, parent).GetComponent<Text>().text;
    protected static int Pref(string key) => PlayerPrefs.GetInt(key);
}
