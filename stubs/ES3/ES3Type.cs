// Stand-in for Easy Save 3's ES3Type family: a type's serialiser (the game's own ES3UserType_* classes derive from ES3ObjectType/ES3ArrayType) and the built-in value types.
using System;

public abstract class ES3Type
{
    public Type type;
    public int priority;

    protected ES3Type(Type type) { this.type = type; }
}

public abstract class ES3ObjectType : ES3Type
{
    protected ES3ObjectType(Type type) : base(type) { }

    protected abstract void WriteObject(object obj, ES3Writer writer);
    protected abstract void ReadObject<T>(ES3Reader reader, object obj);
    protected abstract object ReadObject<T>(ES3Reader reader);

    internal void Write(object obj, ES3Writer writer) => WriteObject(obj, writer);
    internal object Read(ES3Reader reader) => ReadObject<object>(reader);
    internal void ReadInto(ES3Reader reader, object obj) => ReadObject<object>(reader, obj);
}

public class ES3ArrayType : ES3Type
{
    public ES3Type elementType;

    public ES3ArrayType(Type type, ES3Type elementType) : base(type) { this.elementType = elementType; }
    public ES3ArrayType(Type type) : this(type, null) { }
}

/// <summary>
/// In this stub, a built-in type only carries its Type, and the JSON serialiser writes its values.
/// In Easy Save, each built-in type writes and reads its own values.
/// </summary>
public class ES3BuiltInType : ES3Type
{
    public ES3BuiltInType(Type type) : base(type) { }
}

public static class ES3Type_int { public static readonly ES3Type Instance = new ES3BuiltInType(typeof(int)); }
public static class ES3Type_float { public static readonly ES3Type Instance = new ES3BuiltInType(typeof(float)); }
public static class ES3Type_string { public static readonly ES3Type Instance = new ES3BuiltInType(typeof(string)); }
public static class ES3Type_bool { public static readonly ES3Type Instance = new ES3BuiltInType(typeof(bool)); }
public static class ES3Type_byteArray { public static readonly ES3Type Instance = new ES3BuiltInType(typeof(byte[])); }
public static class ES3Type_Vector3 { public static readonly ES3Type Instance = new ES3BuiltInType(typeof(UnityEngine.Vector3)); }
public static class ES3Type_Quaternion { public static readonly ES3Type Instance = new ES3BuiltInType(typeof(UnityEngine.Quaternion)); }

[AttributeUsage(AttributeTargets.Class)]
public class ES3PropertiesAttribute : Attribute
{
    public readonly string[] members;
    public ES3PropertiesAttribute(params string[] members) { this.members = members; }
}
