using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

/// <summary>
/// JSON the way the engine stores data: public fields and [SerializeField] private fields, no
/// properties, no [NonSerialized] or readonly fields. Deserialize always builds new objects.
/// </summary>
public static class Serializer
{
    private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
    {
        ContractResolver = new FieldsContractResolver(),
        ObjectCreationHandling = ObjectCreationHandling.Replace
    };

    public static string Serialize(Type type, object dataObject, bool formatting)
    {
        return JsonConvert.SerializeObject(dataObject, type, formatting ? Formatting.Indented : Formatting.None, _settings);
    }

    public static object Deserialize(Type type, string json)
    {
        return JsonConvert.DeserializeObject(json, type, _settings);
    }

    private class FieldsContractResolver : DefaultContractResolver
    {
        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var properties = new List<JsonProperty>();
            // Private fields of base classes are only found on the declaring type.
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)
                        || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                        continue;

                    var property = CreateProperty(field, memberSerialization);
                    property.Readable = true;
                    property.Writable = true;
                    properties.Add(property);
                }
            }
            return properties;
        }
    }
}
