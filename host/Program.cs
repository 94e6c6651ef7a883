// The start: plays Unity's part for the game (makes what the scenes would hold, runs frames).
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        var root = new GameObject("Root");
        Engine.Step(1f / 30f);
        Console.WriteLine($"frames: {Time.frameCount}, objects: {UnityEngine.Object.FindObjectsOfType<Transform>().Length}");
        return 0;
    }
}
