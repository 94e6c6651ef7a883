// Stand-in for the anti-cheat namespaces src/ imports without calling anything in them: ACTk.Runtime (the toolkit's constants) and OPS.AntiCheat(.Field, .Prefs), whose protected field type and prefs keep plain values here.
namespace ACTk.Runtime
{
    public static class ACTkConstants
    {
        public const string Version = "stand-in";
    }
}

namespace OPS.AntiCheat.Field
{
    public struct ProtectedInt32
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt value;
        public static implicit operator ProtectedInt32(int v) => new ProtectedInt32 { value = v };
        public static implicit operator int(ProtectedInt32 v) => v.value;
    }
}

namespace OPS.AntiCheat.Prefs
{
    public static class ProtectedPlayerPrefs
    {
        public static void SetInt(string key, int value) => UnityEngine.PlayerPrefs.SetInt(key, value);
        public static int GetInt(string key, int defaultValue = 0) => UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
    }
}

namespace OPS.AntiCheat
{
    public static class AntiCheatSettings
    {
        public static bool Enabled { get; set; } = true;
    }
}
