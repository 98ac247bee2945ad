/*
 * Lets Newtonsoft.Json store a Vector3 as a plain object of x, y and z. WriteJson emits the three
 * in that order, and ReadJson looks them up by name, so their order in the input does not matter.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Writes a Vector3 as an object of its components only; missing components read as 0.
/// </summary>
public class Vector3Converter : JsonConverter<Vector3>
{
    public override void WriteJson(JsonWriter writer, Vector3 value, JsonSerializer serializer)
    {
        writer.WriteStartObject();
        writer.WritePropertyName("x");
        writer.WriteValue(value.x);
        writer.WritePropertyName("y");
        writer.WriteValue(value.y);
        writer.WritePropertyName("z");
        writer.WriteValue(value.z);
        writer.WriteEndObject();
    }

    public override Vector3 ReadJson(JsonReader reader, Type objectType, Vector3 existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // JObject.Load reads the whole object from the reader, so any properties other than x, y
        // and z are read past and dropped.
        JObject o = JObject.Load(reader);
        return new Vector3(o.Value<float>("x"), o.Value<float>("y"), o.Value<float>("z"));
    }
}
