/*
 * Each test gets a fresh scene built on a prefs file of its own, and steps it frame by frame as
 * the game would. Console output is redirected into a StringWriter, so Count can search every
 * logged line. Dispose puts the console back and deletes the prefs file. Tests cannot run in
 * parallel because Console.SetOut and the engine are shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the start's scene for a test and drives it as the start does.</summary>
public abstract class GameTest : IDisposable
{
    protected Scene scene;
    protected StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    /// <summary>
    /// A new GUID per test instance, so no two tests read each other's saved values.
    /// </summary>
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));

    /// <summary>A new start on this test's prefs file, first frame run.</summary>
    protected void Start(int seed = 1)
    {
        // Redirected before Build, so messages logged while the scene is built are counted too.
        Console.SetOut(output);
        scene = Scene.Build(prefsFile, seed);
        Engine.Step();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefsFile);
    }

    protected GameObject Find(string name) => scene.Find(name) ?? throw new Xunit.Sdk.XunitException("no active " + name);
    protected bool Active(string name) => scene.Find(name) != null;
    protected T Get<T>(string name) where T : class => Find(name).GetComponent<T>();
    protected string TextOf(string name) => Get<Text>(name).text;

    protected void Click(string name, string word = null)
    {
        scene.Click(Find(name), word);
        Engine.Step();
    }

    protected static void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>
    /// The writer is never cleared, so after several Starts in one test Count covers all of them.
    /// </summary>
    protected int Count(string logged) => output.ToString().Split('\n').Count(l => l.Contains(logged));
}
