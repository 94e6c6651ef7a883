// Plays Unity's part: makes the objects that the game's scenes would hold (there are no scene files), for the start and the tests.
using System;
using System.IO;
using com.ootii.Messages;
using EventHandler = Opsive.Shared.Events.EventHandler;
using UnityEngine;

public static partial class GameScenes
{
    /// <summary>A fresh engine: no objects, no events, no input, the clock at zero, saves and preferences under dataPath (a new temp folder when null).</summary>
    public static string Fresh(string dataPath = null)
    {
        Engine.Reset();
        EventHandler.DomainReset();
        Opsive.UltimateCharacterController.StateSystem.StateManager.DomainReset();
        MessageDispatcher.ClearMessages();
        MessageDispatcher.ClearListeners();
        foreach (var player in Rewired.ReInput.players.AllPlayers) player.ClearInput();
        UnityEngine.Random.InitState(420);
        Application.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
        return Application.persistentDataPath;
    }
}
