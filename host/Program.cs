// The start: plays Unity's part for the game. It loads the loader scene, which loads the game scene,
// runs frames of 1/30 s until "OnGameReady" has fired and Main.OnReady has run, prints one line and exits.
// Usage: dotnet run --project host [saveFolder]   (default: a folder under the system's temp folder)
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        GameScenes.Fresh(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-host"));
        var w = GameScenes.StartAndWait();
        var scenes = string.Join(",", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
        Console.WriteLine(w != null
            ? $"ready after {Time.frameCount} frames; scenes: {scenes}; cash {w.main.Cash}, level {w.main.Level}, XP {w.main.XP}; shops: {string.Join(", ", w.shops.Select(s => s.ID + " \"" + s.ShopName + "\" " + (s.IsOpen ? "open" : "closed")))}; save folder {Application.persistentDataPath}"
            : $"not ready after {Time.frameCount} frames ({Time.time:0.0} s of game time); scenes: {scenes}");
        return w != null ? 0 : 1;
    }
}
