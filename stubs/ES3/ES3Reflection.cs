// Stand-in for Easy Save 3's ES3Internal.ES3Reflection and its serialiser: plain-text JSON (Newtonsoft) where the game's ES3Type classes, found once by reflection, write their types; other types go field by field; UnityEngine.Object references nested in data are written by instance id and name and found again among live objects and assets (none is re-created).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace ES3Internal
{
    public static class ES3Reflection
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static Dictionary<Type, ES3ObjectType> userTypes;
        static JsonSerializer serializer;

        public static void Init()
        {
            if (userTypes != null) return;
            userTypes = new Dictionary<Type, ES3ObjectType>();
            var found = typeof(ES3Type).Assembly.GetTypes().Where(t => typeof(ES3Type).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToList();
            // Element types first: the array types read their element type's Instance when they are made.
            foreach (var t in found.OrderBy(t => typeof(ES3ArrayType).IsAssignableFrom(t) ? 1 : 0))
            {
                var es3Type = (ES3Type)Activator.CreateInstance(t);
                if (es3Type is ES3ObjectType ot && (!userTypes.TryGetValue(ot.type, out var old) || old.priority < ot.priority)) userTypes[ot.type] = ot;
            }
            serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new FieldResolver(),
                TypeNameHandling = TypeNameHandling.Auto,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                Converters = { new UserTypeConverter(), new UnityObjectReferenceConverter() },
            });
        }

        internal static ES3ObjectType UserType(Type type) { Init(); return type != null && userTypes.TryGetValue(type, out var t) ? t : null; }

        public static FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, name);
        }

        // The fields written for a type: all instance fields not marked [NonSerialized], no delegates, and for
        // UnityEngine.Object subclasses only those declared by the game's classes, not by the engine's.
        public static IEnumerable<FieldInfo> SerializableFields(Type type)
        {
            var names = new HashSet<string>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (typeof(UnityEngine.Object).IsAssignableFrom(t) && (t.Namespace ?? "").StartsWith("UnityEngine")) yield break;
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.FieldType.IsPointer && f.FieldType != typeof(IntPtr) && names.Add(f.Name))
                        yield return f;
            }
        }

        internal static JToken ToToken(object value, Type declared)
        {
            Init();
            if (value == null) return JValue.CreateNull();
            var w = new JTokenWriter();
            serializer.Serialize(w, value, declared);
            return w.Token;
        }

        internal static object FromToken(JToken token, Type type)
        {
            Init();
            if (token == null || token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            return token.ToObject(type, serializer);
        }

        // A value saved under a key: a UnityEngine.Object saved by itself is written by value, its fields.
        internal static JToken ToRootToken(object value, Type declared)
        {
            if (value is UnityEngine.Object o && UserType(o.GetType()) == null)
            {
                var obj = new JObject();
                foreach (var f in SerializableFields(o.GetType())) obj[f.Name] = ToToken(f.GetValue(o), f.FieldType);
                return obj;
            }
            return ToToken(value, declared);
        }

        internal static object FromRootToken(JToken token, Type type)
        {
            if (typeof(UnityEngine.Object).IsAssignableFrom(type) && UserType(type) == null && token is JObject)
            {
                // Easy Save creates a new GameObject when it loads one with no existing match.
                // This stub creates only ScriptableObjects, and every other UnityEngine.Object
                // saved at the root must be filled through LoadInto.
                if (!typeof(UnityEngine.ScriptableObject).IsAssignableFrom(type))
                    throw new NotSupportedException("ES3 stand-in: a " + type.Name + " is not created from a file; use LoadInto on an existing one.");
                var so = UnityEngine.ScriptableObject.CreateInstance(type);
                PopulateRoot(token, so);
                return so;
            }
            return FromToken(token, type);
        }

        internal static void PopulateRoot(JToken token, object obj)
        {
            var ut = UserType(obj.GetType());
            if (ut != null) { ut.ReadInto(new ES3Reader((JObject)token), obj); return; }
            if (token is not JObject jo) throw new FormatException("ES3 stand-in: saved value is not an object.");
            foreach (var f in SerializableFields(obj.GetType()))
                if (jo.TryGetValue(f.Name, out var t)) f.SetValue(obj, FromToken(t, f.FieldType));
        }

        public static string TypeName(Type t) => t.FullName + ", " + t.Assembly.GetName().Name;

        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => SerializableFields(objectType).Cast<MemberInfo>().ToList();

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

        class UserTypeConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => UserType(objectType) != null;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s)
            {
                var w = new ES3Writer();
                w.obj["__type"] = TypeName(value.GetType());
                UserType(value.GetType()).Write(value, w);
                w.obj.WriteTo(writer);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                var jo = JObject.Load(reader);
                var type = jo["__type"] is JValue tn ? Type.GetType((string)tn) ?? objectType : objectType;
                var ut = UserType(type) ?? UserType(objectType);
                return ut.Read(new ES3Reader(jo));
            }
        }

        class UnityObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(UnityEngine.Object).IsAssignableFrom(objectType) && UserType(objectType) == null;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s)
            {
                var o = (UnityEngine.Object)value;
                new JObject { ["__ref"] = o.GetInstanceID(), ["name"] = o.name, ["__type"] = TypeName(o.GetType()) }.WriteTo(writer);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                var jo = JObject.Load(reader);
                var type = Type.GetType((string)jo["__type"] ?? "") ?? objectType;
                if (!objectType.IsAssignableFrom(type)) type = objectType;
                var live = UnityEngine.Engine.FindObjects(type, true).ToList();
                // Unity instance ids differ from one run to the next, so after a restart this
                // match usually falls through to the first live object with the same name. Easy
                // Save instead keeps persistent reference ids in its reference manager.
                int id = (int?)jo["__ref"] ?? 0;
                string name = (string)jo["name"];
                return live.FirstOrDefault(o => o.GetInstanceID() == id) ?? live.FirstOrDefault(o => o.name == name);
            }
        }
    }
}
