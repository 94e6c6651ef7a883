// Stand-in for Unity's small namespaces used by src/: Serialization (FormerlySerializedAs), Scripting (Preserve), AddressableAssets (AssetReference),
// Animations and SocialPlatforms (a few plain types, imported but unused by src/). Attributes and values only.
using System;

namespace UnityEngine.Serialization
{
    /// <summary>
    /// Attributes here only carry their arguments; nothing in this stub renames serialized fields
    /// or keeps members from stripping, which Unity's serializer and build do when they see them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate, Inherited = false)]
    public class PreserveAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface, Inherited = false)]
    public class RequiredMemberAttribute : Attribute { }
}

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetReference
    {
        [SerializeField] string m_AssetGUID = "";
        [SerializeField] string m_SubObjectName;
        public AssetReference() { }
        public AssetReference(string guid) { m_AssetGUID = guid ?? ""; }
        public virtual string AssetGUID => m_AssetGUID;
        public string SubObjectName { get => m_SubObjectName; set => m_SubObjectName = value; }
        public virtual object RuntimeKey => m_AssetGUID;
        public virtual bool RuntimeKeyIsValid() => Guid.TryParse(m_AssetGUID, out _);
        public Object Asset { get; private set; }
        /// <summary>
        /// Asset is only ever set to null here, so IsValid stays false; in Addressables it turns
        /// true once the reference has been loaded.
        /// </summary>
        public bool IsValid() => Asset != null;
        public void ReleaseAsset() => Asset = null;
        public override string ToString() => "[" + m_AssetGUID + "]";
    }
}

namespace UnityEngine.Animations
{
    public enum AxisMask { None = 0, X = 1, Y = 2, Z = 4 }

    [Serializable]
    public struct ConstraintSource
    {
        public Transform sourceTransform { get; set; }
        public float weight { get; set; }
    }

    public interface IConstraint
    {
        float weight { get; set; }
        bool constraintActive { get; set; }
        int sourceCount { get; }
        int AddSource(ConstraintSource source);
        void RemoveSource(int index);
        ConstraintSource GetSource(int index);
        void SetSource(int index, ConstraintSource source);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
    public enum UserScope { Global, FriendsOnly }
    public enum TimeScope { Today, Week, AllTime }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        void ReportProgress(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}
