// Stand-in for Easy Save 3's ES3Writer: collects an object's properties by name into a JSON object, as ES3Type.WriteObject calls it.
using System;
using System.Reflection;
using Newtonsoft.Json.Linq;
using ES3Internal;

public class ES3Writer
{
    internal readonly JObject obj = new JObject();

    public void WriteProperty<T>(string name, T value) => obj[name] = ES3Reflection.ToToken(value, typeof(T));
    public void WriteProperty(string name, object value, ES3Type type) => obj[name] = ES3Reflection.ToToken(value, type?.type ?? typeof(object));
    public void WritePropertyByRef(string name, object value) => obj[name] = ES3Reflection.ToToken(value, typeof(object));

    public void WritePrivateField(string name, object objectContainingField)
    {
        var field = ES3Reflection.FindField(objectContainingField.GetType(), name);
        obj[name] = ES3Reflection.ToToken(field.GetValue(objectContainingField), field.FieldType);
    }
}
