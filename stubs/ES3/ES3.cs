// Stand-in for Easy Save 3's ES3 static API and ES3Settings: keyed values in plain-text JSON files under Application.persistentDataPath ({"key": {"__type", "value"}}), a per-file memory cache for Location.Cache (CacheFile reads it, StoreCachedFile writes it), raw bytes, file copy and delete.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ES3Internal;

public partial class ES3Settings
{
    public string path = defaultPath;
    public ES3.Location location = ES3.Location.File;

    public ES3Settings() { }
    public ES3Settings(ES3.Location location) { this.location = location; }
    public ES3Settings(string path) { this.path = path; }
    public ES3Settings(string path, ES3Settings settings) { this.path = path; location = settings?.location ?? ES3.Location.File; }

    public string FullPath => Path.IsPathRooted(path) ? path : Path.Combine(UnityEngine.Application.persistentDataPath, path);
}

public static class ES3
{
    public enum Location { File, PlayerPrefs, InternalMS, Resources, Cache }

    static readonly Dictionary<string, JObject> cache = new Dictionary<string, JObject>();

    public static void Init() => ES3Reflection.Init();

    static ES3Settings S(string filePath) => new ES3Settings(filePath);
    static ES3Settings S(ES3Settings settings) => settings ?? new ES3Settings();

    static JObject ReadFile(string fullPath)
    {
        if (!File.Exists(fullPath)) return new JObject();
        try { return JObject.Parse(File.ReadAllText(fullPath)); }
        catch (JsonException e) { throw new FormatException("ES3 stand-in: " + fullPath + " is not an Easy Save file.", e); }
    }

    static JObject Open(ES3Settings s)
    {
        if (s.location != Location.Cache) return ReadFile(s.FullPath);
        if (!cache.TryGetValue(s.FullPath, out var c)) cache[s.FullPath] = c = ReadFile(s.FullPath);
        return c;
    }

    static void Write(string fullPath, JObject data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
        File.WriteAllText(fullPath, data.ToString(Formatting.Indented));
    }

    static void Commit(ES3Settings s, JObject data) { if (s.location != Location.Cache) Write(s.FullPath, data); }

    static JObject Entry<T>(T value) => new JObject
    {
        ["__type"] = ES3Reflection.TypeName(value?.GetType() ?? typeof(T)),
        ["value"] = ES3Reflection.ToRootToken(value, typeof(T)),
    };

    static Type StoredType(JToken entry, Type wanted)
    {
        var t = entry["__type"] is JValue v ? Type.GetType((string)v) : null;
        return t != null && wanted.IsAssignableFrom(t) ? t : wanted;
    }

    public static void Save<T>(string key, T value) => Save(key, value, new ES3Settings());
    public static void Save<T>(string key, T value, string filePath) => Save(key, value, S(filePath));
    public static void Save<T>(string key, T value, ES3Settings settings)
    {
        var s = S(settings);
        var data = Open(s);
        data[key] = Entry(value);
        Commit(s, data);
    }

    public static T Load<T>(string key) => Load<T>(key, new ES3Settings());
    public static T Load<T>(string key, string filePath) => Load<T>(key, S(filePath));
    public static T Load<T>(string key, ES3Settings settings)
    {
        // This stub reads a file that does not exist as empty, so loading from it throws
        // KeyNotFoundException. Easy Save throws FileNotFoundException when the file is absent.
        var data = Open(S(settings));
        if (data[key] is not JObject entry) throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + S(settings).path + "\".");
        return (T)ES3Reflection.FromRootToken(entry["value"], StoredType(entry, typeof(T)));
    }
    public static T Load<T>(string key, T defaultValue) => Load(key, defaultValue, new ES3Settings());
    public static T Load<T>(string key, string filePath, T defaultValue) => Load(key, defaultValue, S(filePath));
    public static T Load<T>(string key, T defaultValue, ES3Settings settings) => KeyExists(key, settings) ? Load<T>(key, settings) : defaultValue;

    public static void LoadInto<T>(string key, T obj) where T : class => LoadInto(key, obj, new ES3Settings());
    public static void LoadInto<T>(string key, string filePath, T obj) where T : class => LoadInto(key, obj, S(filePath));
    public static void LoadInto<T>(string key, T obj, ES3Settings settings) where T : class
    {
        var data = Open(S(settings));
        if (data[key] is not JObject entry) throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + S(settings).path + "\".");
        ES3Reflection.PopulateRoot(entry["value"], obj);
    }

    public static bool KeyExists(string key) => KeyExists(key, new ES3Settings());
    public static bool KeyExists(string key, string filePath) => KeyExists(key, S(filePath));
    public static bool KeyExists(string key, ES3Settings settings) => Open(S(settings)).ContainsKey(key);

    public static void DeleteKey(string key) => DeleteKey(key, new ES3Settings());
    public static void DeleteKey(string key, string filePath) => DeleteKey(key, S(filePath));
    public static void DeleteKey(string key, ES3Settings settings)
    {
        var s = S(settings);
        var data = Open(s);
        if (data.Remove(key)) Commit(s, data);
    }

    public static bool FileExists() => FileExists(new ES3Settings());
    public static bool FileExists(string filePath) => FileExists(S(filePath));
    public static bool FileExists(ES3Settings settings)
    {
        var s = S(settings);
        return s.location == Location.Cache ? cache.ContainsKey(s.FullPath) : File.Exists(s.FullPath);
    }

    public static void DeleteFile() => DeleteFile(new ES3Settings());
    public static void DeleteFile(string filePath) => DeleteFile(S(filePath));
    public static void DeleteFile(ES3Settings settings)
    {
        var s = S(settings);
        if (s.location == Location.Cache) cache.Remove(s.FullPath);
        else if (File.Exists(s.FullPath)) File.Delete(s.FullPath);
    }

    public static void CopyFile(string oldFilePath, string newFilePath)
    {
        string from = S(oldFilePath).FullPath, to = S(newFilePath).FullPath;
        Directory.CreateDirectory(Path.GetDirectoryName(to));
        File.Copy(from, to, true);
    }

    public static void CacheFile() => CacheFile(new ES3Settings());
    public static void CacheFile(string filePath) => CacheFile(S(filePath));
    public static void CacheFile(ES3Settings settings) => cache[S(settings).FullPath] = ReadFile(S(settings).FullPath);

    public static void StoreCachedFile() => StoreCachedFile(new ES3Settings());
    public static void StoreCachedFile(string filePath) => StoreCachedFile(S(filePath));
    public static void StoreCachedFile(ES3Settings settings)
    {
        var full = S(settings).FullPath;
        if (!cache.TryGetValue(full, out var data)) throw new FileNotFoundException("ES3 stand-in: " + S(settings).path + " is not cached.");
        Write(full, data);
    }

    public static void SaveRaw(byte[] bytes) => SaveRaw(bytes, new ES3Settings());
    public static void SaveRaw(byte[] bytes, string filePath) => SaveRaw(bytes, S(filePath));
    public static void SaveRaw(byte[] bytes, ES3Settings settings)
    {
        var s = S(settings);
        if (s.location == Location.Cache) { cache[s.FullPath] = JObject.Parse(Encoding.UTF8.GetString(bytes)); return; }
        Directory.CreateDirectory(Path.GetDirectoryName(s.FullPath));
        File.WriteAllBytes(s.FullPath, bytes);
    }

    public static byte[] LoadRawBytes() => LoadRawBytes(new ES3Settings());
    public static byte[] LoadRawBytes(string filePath) => LoadRawBytes(S(filePath));
    public static byte[] LoadRawBytes(ES3Settings settings)
    {
        var s = S(settings);
        if (s.location == Location.Cache) return cache.TryGetValue(s.FullPath, out var c) ? Encoding.UTF8.GetBytes(c.ToString(Formatting.Indented)) : new byte[0];
        return File.Exists(s.FullPath) ? File.ReadAllBytes(s.FullPath) : new byte[0];
    }

    /// <summary>
    /// The settings argument is ignored here, so no encryption or compression is applied. Easy Save
    /// applies its settings to these bytes.
    /// </summary>
    public static byte[] Serialize<T>(T value, ES3Settings settings = null) => Encoding.UTF8.GetBytes(Entry(value).ToString(Formatting.None));

    public static T Deserialize<T>(byte[] bytes, ES3Settings settings = null)
    {
        var entry = JObject.Parse(Encoding.UTF8.GetString(bytes));
        return (T)ES3Reflection.FromRootToken(entry["value"], StoredType(entry, typeof(T)));
    }
}
