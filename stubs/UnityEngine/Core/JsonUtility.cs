// Stand-in for Unity's UnityEngine.JsonUtility, through System.Text.Json: fields only (public or [SerializeField], not
// [NonSerialized]), as Unity does; references to engine objects are written as {"instanceID":n} and read as null.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityRules } },
		};

		public static string ToJson(object obj)
		{
			return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		internal static object FromJson(string json, Type type)
		{
			return JsonSerializer.Deserialize(json, type, options);
		}

		static void UnityRules(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object)
			{
				return;
			}
			// Public fields are kept whatever their type, so a dictionary or a nested list is
			// written and read here, where Unity's JsonUtility would skip it.
			for (int i = info.Properties.Count - 1; i >= 0; i--)
			{
				if (!(info.Properties[i].AttributeProvider is FieldInfo field) || field.IsNotSerialized || field.IsInitOnly)
				{
					info.Properties.RemoveAt(i);
				}
			}
			for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsDefined(typeof(SerializeField), false) && !field.IsNotSerialized)
					{
						JsonPropertyInfo property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
						property.Get = field.GetValue;
						property.Set = field.SetValue;
						info.Properties.Add(property);
					}
				}
			}
			foreach (JsonPropertyInfo property in info.Properties)
			{
				if (typeof(Object).IsAssignableFrom(property.PropertyType))
				{
					property.CustomConverter = (JsonConverter)Activator.CreateInstance(typeof(ObjectReference<>).MakeGenericType(property.PropertyType));
				}
			}
			if (info.CreateObject == null && !info.Type.IsAbstract
				&& info.Type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
			{
				Type type = info.Type;
				info.CreateObject = () => Activator.CreateInstance(type, true);
			}
		}

		sealed class ObjectReference<T> : JsonConverter<T> where T : Object
		{
			public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				reader.Skip();
				return null;
			}

			public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
			{
				writer.WriteStartObject();
				writer.WriteNumber("instanceID", Object.IsNull(value) ? 0 : value.instanceId);
				writer.WriteEndObject();
			}
		}
	}
}
