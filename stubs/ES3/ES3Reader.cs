// Stand-in for Easy Save 3's ES3Reader: walks the properties of a JSON object written by ES3Writer; Read<T> reads the current one.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using ES3Internal;

public class ES3Reader
{
    readonly JObject obj;
    JToken current;

    internal ES3Reader(JObject obj) { this.obj = obj; }

    public IEnumerable<string> Properties
    {
        get
        {
            foreach (var p in new List<JProperty>(obj.Properties()))
            {
                if (p.Name == "__type") continue;
                current = p.Value;
                yield return p.Name;
            }
            current = null;
        }
    }

    public T Read<T>() => (T)ES3Reflection.FromToken(current, typeof(T));
    public T Read<T>(ES3Type type) => (T)ES3Reflection.FromToken(current, type?.type ?? typeof(T));
    public void Skip() => current = null;

    public void SetPrivateField(string name, object value, object objectContainingField) =>
        ES3Reflection.FindField(objectContainingField.GetType(), name).SetValue(objectContainingField, value);
}
