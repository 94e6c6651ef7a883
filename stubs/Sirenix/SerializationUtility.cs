// Stand-in for Odin's Sirenix.Serialization: SerializeValue/DeserializeValue round-trip through JSON bytes (whatever the DataFormat), with type names where the runtime type differs from the declared one; members as Odin picks them: public fields, [SerializeField] and [OdinSerialize] fields and [OdinSerialize] properties, never [NonSerialized]; UnityEngine.Object references by instance id and name, found again among live objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Sirenix.Serialization
{
    public enum DataFormat { Binary, JSON, Nodes }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute { }

    public static class SerializationUtility
    {
        /// <summary>
        /// Odin keeps shared and cyclic references as references, but these settings write a shared
        /// object again in full wherever it is reached. ReferenceLoopHandling.Ignore also leaves
        /// out any member whose value leads back to an object still being written, so a cycle does
        /// not survive the round trip here.
        /// </summary>
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new OdinMemberResolver(),
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new UnityObjectReferenceConverter() },
        };

        public static byte[] SerializeValue<T>(T value, DataFormat format) =>
            Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, typeof(T), settings));

        public static T DeserializeValue<T>(byte[] bytes, DataFormat format) =>
            bytes == null || bytes.Length == 0 ? default : JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes), settings);

        class OdinMemberResolver : DefaultContractResolver
        {
            const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                var names = new HashSet<string>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    if (typeof(UnityEngine.Object).IsAssignableFrom(t) && (t.Namespace ?? "").StartsWith("UnityEngine")) break;
                    foreach (var f in t.GetFields(Members))
                        if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) && (f.IsPublic || f.IsDefined(typeof(UnityEngine.SerializeField)) || f.IsDefined(typeof(OdinSerializeAttribute))) && names.Add(f.Name))
                            list.Add(f);
                    foreach (var p in t.GetProperties(Members))
                        if (p.IsDefined(typeof(OdinSerializeAttribute)) && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && names.Add(p.Name))
                            list.Add(p);
                }
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.Ignored = false;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface) c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                c.OverrideCreator = null;
                c.CreatorParameters.Clear();
                return c;
            }
        }

        class UnityObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(UnityEngine.Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s)
            {
                var o = (UnityEngine.Object)value;
                new JObject { ["instanceId"] = o.GetInstanceID(), ["name"] = o.name, ["type"] = o.GetType().FullName + ", " + o.GetType().Assembly.GetName().Name }.WriteTo(writer);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                var jo = JObject.Load(reader);
                var type = Type.GetType((string)jo["type"] ?? "") ?? objectType;
                if (!objectType.IsAssignableFrom(type)) type = objectType;
                var live = UnityEngine.Engine.FindObjects(type, true).ToList();
                int id = (int?)jo["instanceId"] ?? 0;
                string name = (string)jo["name"];
                return live.FirstOrDefault(o => o.GetInstanceID() == id) ?? live.FirstOrDefault(o => o.name == name);
            }
        }
    }
}
