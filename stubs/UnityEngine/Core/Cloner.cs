// Stand-in only (not a Unity type): Instantiate's copy. A GameObject is cloned with its children and components; each component
// gets the field values that Unity would serialize (public or [SerializeField], not [NonSerialized], also in bases; every field of
// an engine type), with references to objects inside the cloned hierarchy pointed at the clone's own objects (also in arrays and lists).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 10;

		static readonly Dictionary<Type, FieldInfo[]> structObjectFields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Transform parent)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObjectRef;
			if (source == null)
			{
				Object copy = original.Copy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Engine.Hold hold = Engine.BeginHold(parent != null ? parent.gameObjectRef.scene : null);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			try
			{
				clone = CloneTree(source, map);
				clone.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					if (pair.Key is Component component && !(component is Transform))
					{
						CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
					}
				}
				if (parent != null)
				{
					clone.transformComponent.Detach();
					clone.transformComponent.Attach(parent, -1);
				}
				else
				{
					clone.transformComponent.localPosition = source.transformComponent.position;
					clone.transformComponent.localRotation = source.transformComponent.rotation;
				}
			}
			finally
			{
				if (hold != null)
				{
					Engine.Release(hold);
				}
			}
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name, source.transformComponent is RectTransform);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.activeFlag = source.activeFlag;
			clone.placeholder = source.placeholder;
			source.transformComponent.CopyTo(clone.transformComponent);
			map[source] = clone;
			map[source.transformComponent] = clone.transformComponent;
			foreach (Component component in source.components.ToArray())
			{
				if (component is Transform || component.destroyed)
				{
					continue;
				}
				Component copy = clone.AddComponentRaw(component.GetType());
				if (component is Behaviour behaviour)
				{
					((Behaviour)copy).enabledFlag = behaviour.enabledFlag;
				}
				map[component] = copy;
				Engine.OnComponentAdded(copy);
			}
			foreach (Transform child in source.transformComponent.children.ToArray())
			{
				GameObject childClone = CloneTree(child.gameObjectRef, map);
				childClone.transformComponent.Detach();
				childClone.transformComponent.Attach(clone.transformComponent, -1);
			}
			return clone;
		}

		internal static bool IsSerializedField(FieldInfo field)
		{
			// Names starting with "<" are compiler-made backing fields, so an auto-property marked
			// [field: SerializeField] is not copied here, while Unity serializes such a backing
			// field.
			return (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
				&& !field.IsInitOnly && !field.IsLiteral && !field.IsNotSerialized && !field.Name.StartsWith("<");
		}

		static bool IsEngineType(Type type)
		{
			string ns = type.Namespace;
			return ns != null && (ns == "UnityEngine" || ns.StartsWith("UnityEngine."));
		}

		static bool IsSystemType(Type type)
		{
			string ns = type.Namespace;
			return ns != null && (ns == "System" || ns.StartsWith("System."));
		}

		static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
				&& t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo field in t.GetFields(Declared))
				{
					if (field.IsInitOnly || field.IsNotSerialized)
					{
						continue;
					}
					if (!engine && !(IsSerializedField(field) && IsSerializableType(field.FieldType)))
					{
						continue;
					}
					if (TryCopy(field.GetValue(source), field.FieldType, map, depth, engine, out object value))
					{
						field.SetValue(target, value);
					}
				}
			}
		}

		static bool IsSerializableType(Type type)
		{
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableElement(type.GetGenericArguments()[0]);
			}
			return IsSerializableElement(type);
		}

		static bool IsSerializableElement(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			if (type.IsArray || type.IsInterface || type.IsAbstract || typeof(Delegate).IsAssignableFrom(type) || type.ContainsGenericParameters)
			{
				return false;
			}
			return IsEngineType(type) || (type.IsSerializable && !IsSystemType(type));
		}

		// The value the clone gets; false when the field is left as the clone's own constructor made it.
		static bool TryCopy(object value, Type declared, Dictionary<Object, Object> map, int depth, bool engine, out object result)
		{
			result = null;
			if (value == null)
			{
				// A null string or a null instance of a serializable class leaves the clone's
				// field as its own constructor set it, and one such null entry leaves a whole
				// array or list that way; Unity would give an empty string or a new instance
				// instead.
				return typeof(Object).IsAssignableFrom(declared);
			}
			Type type = value.GetType();
			if (value is Object obj)
			{
				result = map.TryGetValue(obj, out Object mapped) ? mapped : obj;
				return true;
			}
			if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
			{
				result = value;
				return true;
			}
			if (type.IsValueType)
			{
				if (!engine && !IsSerializableElement(type))
				{
					return false;
				}
				// A game struct keeps every field, including private unserialized ones and shared
				// class references, while Unity copies only its serialized fields and gives the
				// rest their defaults.
				result = RemapStruct(value, type, map);
				return true;
			}
			if (value is Delegate)
			{
				return false;
			}
			if (value is Array array)
			{
				Type element = type.GetElementType();
				if (array.Rank != 1 || !(engine || IsSerializableElement(element)))
				{
					return false;
				}
				Array copy = Array.CreateInstance(element, array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					if (!TryCopy(array.GetValue(i), element, map, depth, engine, out object item))
					{
						return false;
					}
					copy.SetValue(item, i);
				}
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.GetGenericArguments()[0];
				if (!(engine || IsSerializableElement(element)))
				{
					return false;
				}
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object entry in (IList)value)
				{
					if (!TryCopy(entry, element, map, depth, engine, out object item))
					{
						return false;
					}
					copy.Add(item);
				}
				result = copy;
				return true;
			}
			if (depth < MaxDepth && !type.IsAbstract && type.IsSerializable && !IsSystemType(type))
			{
				// The copy takes the value's own runtime type, so a subclass instance held in a
				// field typed as its base stays a subclass; Unity, without [SerializeReference],
				// would give an instance of the declared type.
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(type, true)
					: RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, type, map, depth + 1);
				result = copy;
				return true;
			}
			return false;
		}

		// A struct is copied as is, except that references to cloned objects inside it point at the clones.
		static object RemapStruct(object value, Type type, Dictionary<Object, Object> map)
		{
			if (!structObjectFields.TryGetValue(type, out FieldInfo[] fields))
			{
				fields = Array.FindAll(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
					f => typeof(Object).IsAssignableFrom(f.FieldType));
				structObjectFields[type] = fields;
			}
			foreach (FieldInfo field in fields)
			{
				if (field.GetValue(value) is Object obj && map.TryGetValue(obj, out Object mapped))
				{
					field.SetValue(value, mapped);
				}
			}
			return value;
		}
	}
}
