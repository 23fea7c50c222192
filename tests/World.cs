using System;
using System.IO;
using UnityEngine;
using Xunit;

// The scene and the player loop are one per process, as in Unity.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets the example's scene, new, and plays it as the host does.
/// </summary>
public abstract class World
{
    protected readonly Scene scene;

    protected World()
    {
        Host.Clear();
        scene = new Scene();
    }

    protected static void Play(int frames, params KeyCode[] keys)
    {
        Host.Hold(keys);
        for (int i = 0; i < frames; i++) Host.Frame();
    }

    protected static float Heading(GameObject body) => (float)(Math.Atan2(body.transform.forward.x, body.transform.forward.z) * 180 / Math.PI);

    protected static WheelCollider Wheel(GameObject tire) => tire.GetComponent<WheelCollider>();

    /// <summary>
    /// What the scripts log through Debug.Log while the action runs.
    /// </summary>
    protected static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }
}
