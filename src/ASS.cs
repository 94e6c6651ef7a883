/*
 * Keeps the save data in an Easy Save 3 working file, "WS3.weed", and reads and writes its keys
 * through an in-memory cache. AutoLoad loads that file into the cache and then raises "OnLoaded".
 * AutoSave works the other way: it raises "OnSave" so listeners can write their data into the
 * cache first, and only then stores the cache to disk. Each key is stored as group + "_" + key.
 * Numbered slots are whole copies of the working file.
 */
using Opsive.Shared.Events;
using UnityEngine;
using static ES3Internal.ES3Reflection;

public static class ASS {
    static string prefix = "WS3";
    static string suffix = ".weed";
    static bool isInitialized = false;

    /// <summary>
    /// The Cache location makes KeyExists, Save, Load and Delete act on the cached copy. Nothing
    /// reaches disk until AutoSave runs.
    /// </summary>
    static ES3Settings settings = new ES3Settings(ES3.Location.Cache);

    public static void Initialize() {

    }

    public static void AutoLoad() {
        if (ES3.FileExists(prefix + suffix))
            ES3.CacheFile(prefix + suffix);
        EventHandler.ExecuteEvent("OnLoaded");
    }

    public static void AutoSave() {
        EventHandler.ExecuteEvent("OnSave");
        ES3.StoreCachedFile(prefix + suffix);
    }

    public static bool KeyExists(string group, string key) {
        return ES3.KeyExists(group + "_" + key, settings);
    }

    public static void Save<T>(string group, string key, T data) {
        ES3.Save<T>(group + "_" + key, data, settings);
    }

    public static T Load<T>(string group, string key, T defaultData = default) {
        return ES3.Load<T>(group + "_" + key, defaultData, settings);
    }

    public static void Delete(string group, string key) {
        ES3.DeleteKey(group + "_" + key, settings);
    }

    public static void SaveSlot(int index) {
        // Storing first makes the slot copy include the latest cached state.
        AutoSave();
        // For index 2 the copy is "WS3_2.weed".
        ES3.CopyFile(prefix + suffix, prefix + "_" + index + suffix);
    }

    public static void LoadSlot(int index) {
        // The slot file overwrites the working file on disk, and that file is then re-cached so
        // later Load calls see the slot's data.
        ES3.CopyFile(prefix + "_" + index + suffix, prefix + suffix);
        ES3.CacheFile(prefix + suffix);
        EventHandler.ExecuteEvent("OnLoadedSlot");
    }

    public static void DeleteSlot(int index) {
        ES3.DeleteFile(prefix + "_" + index + suffix);
        EventHandler.ExecuteEvent("OnDeleted");
    }

    public static void ResetProgress() {
        ES3.DeleteFile(prefix + suffix);
        // This call passes no settings, so it uses the default ES3 settings and not the cache
        // settings above.
        ES3.Save<bool>("new", true);
        if (ES3.FileExists(prefix + suffix))
            ES3.CacheFile(prefix + suffix);
        EventHandler.ExecuteEvent("OnLoadedSlot");
        return;
    }

    public static bool IsNewGame() {
        // Only the working file on disk is checked, so a game counts as new until its first
        // AutoSave.
        return !ES3.FileExists(prefix + suffix);
    }

    public static bool IsFileExists(int index) {
        return ES3.FileExists(prefix + "_" + index + suffix);
    }

    public static T LoadFromSlot<T>(int index, string group, string key, T defaultData) {
        // Reads straight from the slot file rather than the cache, using the same group_key form.
        return ES3.Load<T>(group + "_" + key, prefix + "_" + index + suffix, defaultData);
    }
}
