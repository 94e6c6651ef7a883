// Stand-in for Unity's Resources and TextAsset: there are no asset files, so Load finds only what a test or the host registered under a path.
using System.Collections.Generic;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text ?? ""; name = ""; }
        public string text { get; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        // Stand-in only: makes Load(path) return obj (what Unity would read from a Resources folder).
        public static void Register(string path, Object obj) => registered[path] = obj;
        public static T Load<T>(string path) where T : Object => registered.TryGetValue(path, out var o) ? o as T : null;
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }
}
