// Stand-in for the game engine's API (UnityEngine): JsonUtility over System.Text.Json - public
// fields only (not properties, not [NonSerialized] ones), enums as numbers, names as written,
// text not escaped.
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { KeepSerializedFields } }
        };

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), Options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }

        private static void KeepSerializedFields(JsonTypeInfo typeInfo)
        {
            if (typeInfo.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = typeInfo.Properties.Count - 1; i >= 0; i--)
            {
                // Only public fields are kept, while Unity also writes private fields marked
                // [SerializeField]; this stub also does not require [Serializable] on nested
                // types, as Unity does.
                FieldInfo field = typeInfo.Properties[i].AttributeProvider as FieldInfo;
                if (field == null || field.IsNotSerialized)
                {
                    typeInfo.Properties.RemoveAt(i);
                }
            }
        }
    }
}
